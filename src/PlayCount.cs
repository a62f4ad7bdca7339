/*
 * Shows the stored play count in a label, refreshed every frame.
 */
using UnityEngine; 

public class PlayCount : MonoBehaviour 
{ 
	public UILabel label;
	
	void Start()
	{
	}
	
	void Update()
	{
		label.text = PlayerInfo.GetPlayCnt ().ToString();
	}
} 
