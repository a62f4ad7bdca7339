/*
 * Runs a stage-based cracking game. Awake resets the static tuning tables and the score, then
 * spawns the stage's cracker from a template. OnCrack turns each crack into score and combo and
 * passes it to ScoreObject. LateUpdate detects an emptied stage and plays the clear tweens at
 * triple speed; on the last stage it ends the game, otherwise DelayNextStage advances the stage
 * and spawns a new cracker. Pausing freezes time and music, and OnCountEnd resumes them once every
 * resume countdown has finished.
 */
using UnityEngine; 
using System.Collections; 

public class InputManager : MonoBehaviour 
{ 
	public static bool GAME_START_STATE = false; 
	public ScoreObject scoreObj;
	int ComboCnt = 0;

	/// <summary>
	/// These tables are static so other classes can read them without a reference. Awake refills
	/// them because statics outlive the scene reload done by OnReplay.
	/// </summary>
	public static string[] Splinter_Str;
	public static int[] Splinter_Cnt;
	public static float[] Cracker_Size;
	public static float[] Cracker_Collider_Size;
	public static float[] Score_Label_Size;
	public static float[] Stage_Cracker_Velocity;
	
	public static int GAME_SCORE;
	public CrackMovement baseCracker;
	public static int GAME_STAGE;

	public static int[] GAME_STAGE_DEGREE;

	/// <summary>
	/// Set by the first successful crack of a stage and cleared when its clear sequence starts, so
	/// an empty count before any crack doesn't end the stage.
	/// </summary>
	bool game_start_stage = false;

	public TweenScale[] clearTween;
	public TweenAlpha[] clearTweenAlpha;

	public Animation CrackAnimation;
	public UIAtlas CrackAtals;

	public UIAtlas[] CrackAtalsDeck;
	public Texture[] crackerTex;
	public Material crackerMaterial;

	public static int[] Stage_Cracker_Type;

	public static bool GAME_END_STATE = false;

	public GameObject[] clear_animation;
	public TweenPosition[] teethClearAnimation;

	void Awake()
	{
		GAME_STAGE = 0;

		CrackMovement.TotalCrackCnt = 0;

		// Indexed by GAME_STAGE. In OnCrack, a StartCrack value at or above this degree counts as
		// a combo hit.
		GAME_STAGE_DEGREE = new int[]{1, 2, 3, 4, 4};

		GAME_END_STATE = false;

		Splinter_Str = new string[]{"l", "l", "m", "s"};
		Splinter_Cnt = new int[]{4, 4, 2, 2};
		
		Cracker_Collider_Size = new float[]{1f, 1f, 1.25f, 1.5f, 3f};

		Score_Label_Size = new float[]{1f, 1f, 0.7f, 0.7f, 0.7f, 0.7f};

		GAME_SCORE = 0;

		Cracker_Size = new float[]{600f, 288, 144f, 72f, 42f, 42f};

		// Each entry is 0 or 1 and picks which collider child AddBaseCracker enables for that
		// stage.
		Stage_Cracker_Type = new int[]{0, 1, 0, 1, 1};

		Stage_Cracker_Velocity = new float[]{1f, 1f, 1f, 0.8f, 1.2f};

		GAME_START_STATE = true;

		AddBaseCracker();
	}

	void AddBaseCracker()
	{
		// Clones the inactive template under the same parent with its scale and position. It then
		// enables only the collider child whose index matches the stage's type; stage 1 has type
		// 1, so only colliderObj[1] stays on.
		CrackMovement obj = (CrackMovement)Instantiate(baseCracker);
		obj.transform.parent = baseCracker.transform.parent;
		obj.transform.localScale = baseCracker.transform.localScale;
		obj.transform.localPosition = baseCracker.transform.localPosition;
		obj.gameObject.SetActive(true);
		
		for(int i=0; i<obj.colliderObj.Length; i++)
		{
			if(i==Stage_Cracker_Type[GAME_STAGE])
				obj.colliderObj[i].gameObject.SetActive(true);
			else
				obj.colliderObj[i].gameObject.SetActive(false);
		}

		CrackAtals.replacement = CrackAtalsDeck[GAME_STAGE];
	}

	/// <summary>
	/// Unity sends true on pause and false on resume; either way, time and music stop. Each resume
	/// spawns a countdown copy and counts it in pauseCnt.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) 
	{
		if(GAME_END_STATE)
			return;

		Time.timeScale = 0;
		pauseState = true;
		SingletonManager.Stop();
		if(!pauseStatus)
		{
			GameObject obj = (GameObject)Instantiate(countObj);
			obj.transform.parent = countObj.transform.parent;
			obj.transform.localScale = countObj.transform.localScale;
			obj.transform.localPosition = countObj.transform.localPosition;
			obj.gameObject.SetActive(true);

			pauseCnt++;
		}
	}

	public void OnCountEnd()
	{
		// Play resumes only when the last pending countdown ends, so two quick resumes need both
		// countdowns to finish.
		pauseCnt--;
		if(pauseCnt>0)
			return;

		SingletonManager.Play();
		Time.timeScale = 1f;
	}

	void LateUpdate()
	{
		if(GAME_END_STATE)
			return;

		// TotalCrackCnt is zeroed at the end of every LateUpdate, so here it holds only what was
		// added since the previous one. A zero after a crack has started the stage means the stage
		// is clear.
		if(game_start_stage && CrackMovement.TotalCrackCnt == 0)
		{
			// With five degree entries this is true for stage 4, so the last stage ends the game
			// instead of advancing.
			if(GAME_STAGE > GAME_STAGE_DEGREE.Length-2)
			{
				foreach(TweenScale tween in clearTween)
				{
					tween.gameObject.SetActive(false);
				}

				clearTween[0].gameObject.SetActive(true);
				clearTween[0].enabled = true;
				clearTween[0].Reset();
				clearTween[0].Play(true);
				
				clearTweenAlpha[0].enabled = true;
				clearTweenAlpha[0].Reset();
				clearTweenAlpha[0].Play(true);
				
				Time.timeScale = 1f;
				
				clear_animation[0].transform.parent = clear_animation[2].transform;
				clear_animation[1].gameObject.SetActive(false);
				clear_animation[2].transform.parent.gameObject.SetActive(true);


				GAME_END_STATE = true;

				foreach(TweenPosition temp in teethClearAnimation)
				{
					temp.enabled = true;
				}
				return;
			}

			clearTweenAlpha[1].enabled = true;
			clearTweenAlpha[1].Reset();
			clearTweenAlpha[1].Play(true);

			// Triple speed plays the clear tweens fast until DelayNormalSpeed sets time back to 1.
			Time.timeScale = 3f;
			game_start_stage = false;
			clearTween[0].enabled = true;
			clearTween[1].enabled = true;
			clearTween[2].enabled = true;
			clearTween[4].delay = 1.7f;
			clearTween[4].enabled = true;
			clearTween[3].gameObject.SetActive(true);
			if((GAME_STAGE % 2) == 1)
			{
				SoundManager.PlaySound(15, 1f);
			}
			else
			{
				SoundManager.PlaySound(16, 1f);
			}
			
			foreach(TweenScale tween in clearTween)
			{
				tween.Reset();
				tween.Play(true);
			}
			
			clearTweenAlpha[0].enabled = true;
			clearTweenAlpha[0].Reset();
			clearTweenAlpha[0].Play(true);

			// WaitForSeconds counts scaled time, so at timeScale 3 this 4 s wait lasts about 1.3 s
			// of real time.
			StartCoroutine(DelayNextStage(4f));
		}

		CrackMovement.TotalCrackCnt = 0;
	}
	
	IEnumerator DelayNextStage(float t)
	{
		yield return new WaitForSeconds(t);

		if(GAME_STAGE < 5)
		{
			GAME_STAGE++;	
			AddBaseCracker();
			CrackAnimation.Play("StageNext");

			// This wait is also scaled, so at triple speed it ends about a third of a second
			// later.
			StartCoroutine(DelayNormalSpeed(1f));
		}
		else
		{
			Time.timeScale = 1f;
			
			CameraMovement.StartShake(false);
			
			clearTween[4].gameObject.SetActive(false);
			GAME_END_STATE = true;
			GAME_START_STATE = false;
			
			SoundManager.PlaySound(4, 1f);
		}
	}
	
	IEnumerator DelayNormalSpeed(float t)
	{
		yield return new WaitForSeconds(t);

			Time.timeScale = 1f;
	}

	public void OnCrack(GameObject obj)
	{
		// Taps are ignored while time is frozen or slowed below half speed, such as during a pause
		// countdown.
		if(Time.timeScale< 0.5)
			return;

		if(GAME_END_STATE)
			return;

		CrackMovement temp = obj.transform.parent.GetComponent<CrackMovement>();

		// -1 from StartCrack means nothing cracked, so neither score, combo nor stage changes.
		int value = temp.StartCrack();
		if(value == -1)
			return;

		game_start_stage = true;

		// Example at stage 2 (degree 3): value 1 resets the combo and adds 2, while value 3 with
		// ComboCnt becoming 2 adds 2*4 = 8.
		if(value < GAME_STAGE_DEGREE[GAME_STAGE])
		{
			ComboCnt = 0;
			score += value+1;
		}
		else
		{
			ComboCnt++;
			temp.GenerateCombo(ComboCnt);
			score += ComboCnt*(value+1);
		}

		scoreObj.UpdateScore(score);
		// Mirrored into a static so ScoreObject.LastScoreUpdate can read the final score.
		GAME_SCORE = score;
	}

	int score = 0;

	public void OnReplay()
	{
		// A replay is accepted only once GameOverObject.Over_After_Time is at least 2.
		if(GameOverObject.Over_After_Time < 2f)
		return;
		Application.LoadLevel(Application.loadedLevelName);
	}

	/// <summary>
	/// Template cloned for each resume countdown; pauseCnt counts the countdowns still running.
	/// </summary>
	public GameObject countObj;
	bool pauseState = false;
	int pauseCnt = 0;
	float pauseTime = -1f;
}
