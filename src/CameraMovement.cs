using UnityEngine; 
using System.Collections; 

public class CameraMovement : MonoBehaviour 
{ 
	public GameObject[] popups;

	static bool shake = false;
	static CameraMovement instance;
	Vector3 basePosition;
	float shakeSide = 10f;

	void Awake()
	{
		instance = this;
		basePosition = transform.localPosition;
	}

	/// <summary>
	/// Stopping puts the camera back where it stood.
	/// </summary>
	public static void StartShake(bool _state)
	{
		shake = _state;
		if(!_state)
			instance.transform.localPosition = instance.basePosition;
	}

	void Update()
	{
		if(!shake)
			return;

		shakeSide = -shakeSide;
		transform.localPosition = new Vector3(basePosition.x + shakeSide, basePosition.y, basePosition.z);
	}

	/// <summary>
	/// The popups hide once the close tween has had 0.3 seconds.
	/// </summary>
	public void OnQuitPopup()
	{
		StartCoroutine(DelayEvent(0.3f));
	}

	IEnumerator DelayEvent(float time)
	{
		yield return new WaitForSeconds(time);

		foreach(GameObject popup in popups)
		{
			popup.SetActive(false);
		}
	}
} 
