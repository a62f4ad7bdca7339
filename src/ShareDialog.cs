/*
 * Popup shown for a new best score. Show picks the sns atlas for the current skin, fills the
 * score, enables the blur and, after 0.7 s, freezes time. ScreenShot captures the screen rectangle
 * marked by the point objects and shares it with a text line. OnQuitPopup unfreezes time, reverses
 * the tweens and hides the popup shortly after.
 */
using UnityEngine; 
using System.Collections; 
using System.Collections.Generic;
using IgaworksUnityPluginAOS;

public class ShareDialog : MonoBehaviour 
{ 
	public GameObject[] points;
	public Camera camera;
	public ScoreObject score;

	public TweenScale tweenScale;
	public TweenAlpha tweenAlpha;

	public BlurEffect blurEffect;

	public UIAtlas snsAtlas;
	public UIAtlas[] snsAtlasDeck;

	public void Show(int _score)
	{
		// inited stays false until time is frozen, so OnQuitPopup ignores taps during the 0.7 s
		// intro.
		inited = false;
		snsAtlas.replacement = snsAtlasDeck[PlayerInfo.GetSkin()];
		score.ShareScore(_score);
		gameObject.SetActive(true);
		blurEffect.enabled = true;
		StartCoroutine(DelayEventShow(0.7f));
	}

	IEnumerator DelayEventShow(float time)
	{
		yield return new WaitForSeconds(time);

		Time.timeScale = 0f;
		inited = true;
	}
	
	void Start()
	{
	}
	
	void Update()
	{
	}
	
	public void ScreenShot()
	{
		StartCoroutine(Share(camera, points));
	}

	public IEnumerator Share(Camera camera, GameObject[] points) 
	{
		// Waits for the end of the frame so ReadPixels copies the fully rendered frame.
		yield return new WaitForEndOfFrame();

		Vector3 pos_0 = camera.WorldToScreenPoint(points[0].transform.position);
		
		float _x_0 = pos_0.x / Screen.width;
		float _y_0 = pos_0.y / Screen.height;

		Vector3 pos_1 = camera.WorldToScreenPoint(points[1].transform.position);
		
		float _x_1 = pos_1.x / Screen.width;
		float _y_1 = pos_1.y / Screen.height;

		Vector3 pos_2 = camera.WorldToScreenPoint(points[2].transform.position);
		
		float _x_2 = pos_2.x / Screen.width;
		float _y_2 = pos_2.y / Screen.height;

		Vector3 pos_3 = camera.WorldToScreenPoint(points[3].transform.position);
		
		float _x_3 = pos_3.x / Screen.width;
		float _y_3 = pos_3.y / Screen.height;

		// The width spans points 0 and 1 in x, and the height spans points 0 and 2 in y. The read
		// starts at point 0's x and point 2's y, since Unity's screen y counts up from the bottom.
		int width = (int)(Mathf.Abs(_x_0 - _x_1) * Screen.width);
		int height = (int)(Mathf.Abs(_y_0 - _y_2) * Screen.height);
		
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

		Debug.Log(_x_0 + " " + _y_2 + " " + width + " " + height);
		tex.ReadPixels(new Rect(_x_0*Screen.width, _y_2*Screen.height, width, height), 0, 0);
		tex.Apply();

		SPShareUtility.ShareMedia(string.Empty, "WOW! I got " + PlayerInfo.GetBestScore() + " scores in Monster Cracker\nhttp://www.studio.example/", tex);
		Adbrix.retention("shareBestScore");
	}

	bool inited = false;
	public void OnQuitPopup()
	{
		if(!inited)
			return;
		
		inited = false;
		
		// Time must run again before the scaled 0.3 s wait in DelayEvent can elapse and hide the
		// popup.
		Time.timeScale = 1f;
		
		tweenScale.Play(false);
		tweenAlpha.Play(false);
		
		StartCoroutine(DelayEvent(0.3f));

		blurEffect.enabled = false;
	}
	
	IEnumerator DelayEvent(float time)
	{
		yield return new WaitForSeconds(time);
		
		gameObject.SetActive(false);
	}
} 
