using UnityEngine; 

/// <summary>
/// The game-over panel: when shown it shows the final score and records the play and the stage
/// reached; Over_After_Time counts the scaled seconds since.
/// </summary>
public class GameOverObject : MonoBehaviour 
{ 
	public static float Over_After_Time = 0f;

	public ScoreObject scoreObj;

	void OnEnable()
	{
		Over_After_Time = 0f;

		scoreObj.LastScoreUpdate();
		PlayerInfo.AddPlayCnt();
		PlayerInfo.SetLastStage(InputManager.GAME_STAGE);
	}

	void Update()
	{
		Over_After_Time += Time.deltaTime;
	}
} 
