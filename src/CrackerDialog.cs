/*
 * Holds only a shared flag, isNeedUpdate, which starts false.
 */
using UnityEngine; 

public class CrackerDialog : MonoBehaviour 
{ 
	public static bool isNeedUpdate = false;
} 
