using UnityEngine; 

/// <summary>
/// One monster piece: a tap splits it into smaller pieces that fly apart, and every live piece
/// reports itself each frame so InputManager can tell when a stage is clear.
/// </summary>
public class CrackMovement : MonoBehaviour 
{ 
	public static int TotalCrackCnt = 0;

	public GameObject[] colliderObj;
	public UISprite sprite;
	public UILabel comboLabel;

	public int depth = 0;
	public float speed = 200f;

	Vector3 direction;
	bool cracked = false;

	/// <summary>
	/// Moves along its direction and turns back at the screen's edges.
	/// </summary>
	void Update()
	{
		TotalCrackCnt++;

		float step = speed * InputManager.Stage_Cracker_Velocity[InputManager.GAME_STAGE] * Time.deltaTime;
		Vector3 pos = transform.localPosition;

		if(Mathf.Abs(pos.x + direction.x * step) > Screen.width * 0.5f)
			direction.x = -direction.x;
		if(Mathf.Abs(pos.y + direction.y * step) > Screen.height * 0.5f)
			direction.y = -direction.y;

		transform.localPosition = new Vector3(pos.x + direction.x * step, pos.y + direction.y * step, pos.z);
	}

	/// <summary>
	/// Splits into Splinter_Cnt[depth] pieces one depth deeper, each sent off in its own diagonal,
	/// and returns the depth; -1 when this piece was already cracked.
	/// </summary>
	public int StartCrack()
	{
		if(cracked)
			return -1;

		// A piece at the last depth splits no further.
		int count = depth < InputManager.Splinter_Cnt.Length ? InputManager.Splinter_Cnt[depth] : 0;
		for(int i=0; i<count; i++)
		{
			CrackMovement piece = (CrackMovement)Instantiate(this);
			piece.transform.parent = transform.parent;
			piece.transform.localPosition = transform.localPosition;

			float size = InputManager.Cracker_Size[depth+1];
			piece.transform.localScale = new Vector3(size, size, 1f);

			float colliderSize = InputManager.Cracker_Collider_Size[depth+1];
			foreach(GameObject col in piece.colliderObj)
			{
				col.transform.localScale = new Vector3(colliderSize, colliderSize, 1f);
			}

			piece.sprite.spriteName = "splinter_" + InputManager.Splinter_Str[depth];
			piece.depth = depth+1;
			piece.direction = new Vector3(i%2 == 0 ? 1f : -1f, i < 2 ? 1f : -1f, 0f);
		}

		cracked = true;
		Destroy(gameObject);
		return depth;
	}

	public void GenerateCombo(int _combo)
	{
		comboLabel.text = _combo.ToString();
		comboLabel.transform.localPosition = transform.localPosition;
		comboLabel.gameObject.SetActive(true);
	}
} 
