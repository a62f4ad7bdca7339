using UnityEngine;

public class ScrollBar : MonoBehaviour
{
	public UIScrollBar bar;
	public UISprite sprite;
	public UISprite barSprite;
	
	void Start ()
	{
		
	}
	
	void Update() {
		// Hides the sprite while the player's last stage is below 3.
		if(PlayerInfo.GetLastStage () < 3)
		{
			sprite.enabled = false;
		}
		// Moves the sprite down as the bar scrolls, so a scroll value of 0.5 gives y = -300.
		sprite.transform.localPosition = new Vector3 (0f, bar.scrollValue * -600f, 0f);
	}
	
}
