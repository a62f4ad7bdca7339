/*
 * Keeps its GameObject active only when set to ANDROID; an IOS setting deactivates it in Awake.
 */
using UnityEngine; 

public class OSActive : MonoBehaviour 
{ 
	public enum OS
	{
		IOS,
		ANDROID,
	}

	public OS os;
	
	void Awake()
	{
		if(os == OS.ANDROID)
			gameObject.SetActive(true);
		else
			gameObject.SetActive(false);
	}
	
	void Update()
	{
	}
} 
