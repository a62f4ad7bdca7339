/*
 * Renders a score as a row of digit sprites, units first, so sprite[i] shows the digit worth 10^i.
 * UpdateScore shows the live score. LastScoreUpdate shows the final score and its effect sprites,
 * checks for a new best through PlayerInfo, and starts either the best-score or the normal
 * effects. ShareScore fills the share card with a fixed spacing. GetLength decides how many
 * sprites are used and rejects scores that don't fit.
 */
using UnityEngine; 
using System.Collections; 
using IgaworksUnityPluginAOS;

public class ScoreObject : MonoBehaviour 
{ 
	public UISprite[] sprite;
	private UIGrid grid;

	public string prefix = "num_game_l_";

	float width = -230f;

	int score = 0;

	public GameObject[] effect;

	public UISprite[] effect_split;
	public GameObject[] baseScoreEffect;
	public TweenPosition[] tweenPos;
	
	void Start()
	{
		grid = GetComponent<UIGrid>();

		width = -287.5f;

		// The row stays hidden until a score is shown; each display method re-activates it.
		gameObject.SetActive(false);
	}
	
	void Update()
	{
	}
	
	public void GenerateEffect(int _score)
	{
		StartCoroutine(DelayEffect(1.1f, _score));
	}
	
	/// <summary>
	/// Runs 1.1 s after the final score. With fewer than five digits, clones of effects 0 and 1
	/// appear, the first placed 235 units left of the highest digit's sprite. Longer scores turn on
	/// the fixed effects 2 and 3.
	/// </summary>
	IEnumerator DelayEffect(float _time, int _score)
	{
		yield return new WaitForSeconds(_time);
		
	
		int _length = GetLength(_score);


		if(_length < 5)
		{
			GameObject temp_1 = (GameObject)Instantiate(effect[0].gameObject);
			temp_1.transform.parent = effect[0].transform.parent;
			temp_1.transform.localScale = effect[0].transform.localScale;
			
			GameObject temp_2 = (GameObject)Instantiate(effect[1].gameObject);
			temp_2.transform.parent = effect[1].transform.parent;
			temp_2.transform.localScale = effect[1].transform.localScale;
			
			temp_1.transform.localPosition = new Vector3(sprite[_length-1].transform.localPosition.x - 235f, effect[0].gameObject.transform.localPosition.y, effect[0].gameObject.transform.localPosition.z);
			temp_2.transform.localPosition = effect[1].gameObject.transform.localPosition;
			
			temp_1.gameObject.SetActive(true);
			temp_2.gameObject.SetActive(true);
		
		}
		else
		{
			effect[2].SetActive(true);
			effect[3].SetActive(true);
		
		}

	}
	
	public bool LastScoreUpdate()
	{
		gameObject.SetActive(true);
		score = InputManager.GAME_SCORE;
		
		int _length = GetLength(score);
		
		// -1 means the score has more digits than there are sprites, and the display is left
		// unchanged.
		if(_length < 0)
			return false;
		
		// Score_Label_Size is indexed by digit count minus one: one or two digits keep full size,
		// and three or more shrink to 0.7.
		transform.parent.localScale = new Vector3(InputManager.Score_Label_Size[_length-1],InputManager.Score_Label_Size[_length-1],1f);
		
		for(int i=0; i<sprite.Length; i++)
		{
			if(i < _length)
			{
				// Digit i of the score, units first. For 347 and i=1: 347 % 100 = 47, / 10 = 4.7,
				// cast to 4, giving the sprite name prefix + "04".
				int num = (int)((score%Mathf.Pow(10f, i+1))/Mathf.Pow(10f, i));
				sprite[i].enabled = true;
				sprite[i].spriteName = prefix + num.ToString("d2");
				sprite[i].MakePixelPerfect();
			
				// The effect row mirrors each digit with a "_gif"-suffixed sprite name.
				effect_split[i].spriteName = sprite[i].spriteName + "_gif";
				effect_split[i].MakePixelPerfect();
				
				effect_split[i].enabled = true;
			}
			else
			{
				sprite[i].enabled = false;
				
				effect_split[i].enabled = false;
			}
			
		}
		
		// With width -287.5 from Start, the offset is (len-1)*575/(sprite.Length-1), so one digit
		// sits at 0 and a full row at 575.
		transform.localPosition = new Vector3((_length-1)*width*-2f/(sprite.Length-1), transform.localPosition.y, 0f);

		// A true result means a new best: the best-score sound, the tweens and the best effects
		// play. Otherwise the normal effect is used.
		bool temp = PlayerInfo.SetBestScore(InputManager.GAME_SCORE);

		if(temp)
		{
			SoundManager.PlaySound(0, 1);
			foreach(TweenPosition pos in tweenPos)
			{
				pos.enabled = true;
			}

			GenerateEffect_Best(InputManager.GAME_SCORE);
		}
		else
			GenerateEffect(InputManager.GAME_SCORE);
		return temp;
		
	}


	/// <summary>
	/// With fewer than five digits, effect 4 sits 200 units toward -x from the highest digit's
	/// sprite and effect 5 sits 200 toward +x from the lowest. Both are then moved by 45 minus half
	/// their own x scale.
	/// </summary>
	void GenerateEffect_Best(int _score)
	{
		baseScoreEffect[0].gameObject.SetActive(true);

		int _length = GetLength(_score);
		
		if(_length < 5)
		{
			float distance = 200f;
			float bounceAdd = 45f;

			effect[4].transform.localPosition = new Vector3(sprite[_length-1].transform.localPosition.x - (effect[4].transform.localScale.x * 0.5f) - distance + bounceAdd, effect[4].gameObject.transform.localPosition.y, effect[4].gameObject.transform.localPosition.z);
			effect[5].transform.localPosition = new Vector3(sprite[0].transform.localPosition.x - (effect[5].transform.localScale.x * 0.5f) + distance + bounceAdd, effect[5].gameObject.transform.localPosition.y, effect[5].gameObject.transform.localPosition.z);
		
			effect[4].gameObject.SetActive(true);
			effect[5].gameObject.SetActive(true);
		}
		else
		{
			float offset = 115f;

			// Longer scores center effects 6 and 7 on sprite[len/2]. Six digits use sprite[3] plus
			// 115; five digits use sprite[2] with no shift.
			if(_length %2 == 1)
			{
				offset = 0f;
			}

			effect[6].transform.localPosition = new Vector3(sprite[_length/2].transform.localPosition.x + offset, effect[6].transform.localPosition.y, effect[6].transform.localPosition.z);
			effect[7].transform.localPosition = new Vector3(sprite[_length/2].transform.localPosition.x + offset, effect[7].transform.localPosition.y, effect[7].transform.localPosition.z);
		
			effect[6].SetActive(true);
			effect[7].SetActive(true);
		}
	}
	
	/// <summary>
	/// Same digit layout as LastScoreUpdate, without the effect row or the best-score check.
	/// </summary>
	public void UpdateScore(int _score)
	{
		gameObject.SetActive(true);
		score = _score;
		
		int _length = GetLength(_score);
		
		if(_length < 0)
			return;
		
		transform.parent.localScale = new Vector3(InputManager.Score_Label_Size[_length-1],InputManager.Score_Label_Size[_length-1],1f);
		
		for(int i=0; i<sprite.Length; i++)
		{
			if(i < _length)
			{
				int num = (int)((_score%Mathf.Pow(10f, i+1))/Mathf.Pow(10f, i));
				sprite[i].enabled = true;
				sprite[i].spriteName = prefix + num.ToString("d2");
				sprite[i].MakePixelPerfect();
			}
			else
			{
				sprite[i].enabled = false;
			}
			
		}
		
		transform.localPosition = new Vector3((_length-1)*width*-2f/(sprite.Length-1), transform.localPosition.y, 0f);
		
	}
	
	/// <summary>
	/// Share-card version: the parent isn't scaled, and each extra digit moves the row 115 units.
	/// </summary>
	public void ShareScore(int _score)
	{
		gameObject.SetActive(true);
		score = _score;
		
		int _length = GetLength(_score);
		
		if(_length < 0)
			return;

		for(int i=0; i<sprite.Length; i++)
		{
			if(i < _length)
			{
				int num = (int)((_score%Mathf.Pow(10f, i+1))/Mathf.Pow(10f, i));
				sprite[i].enabled = true;
				sprite[i].spriteName = prefix + num.ToString("d2");
				sprite[i].MakePixelPerfect();
			}
			else
			{
				sprite[i].enabled = false;
			}
			
		}
		
		transform.localPosition = new Vector3((_length-1)*115f, transform.localPosition.y, 0f);
		
	}
	
	/// <summary>
	/// Returns the smallest i+1 with n &lt; 10^(i+1): 0 to 9 give 1 and 347 gives 3. It returns -1
	/// when n needs more digits than there are sprites.
	/// </summary>
	int GetLength(int n)
	{
		for(int i=0; i<sprite.Length; i++)
		{
			if(n<Mathf.Pow(10f, i+1))
				return i+1;	
		}

		return -1;
	}
} 
