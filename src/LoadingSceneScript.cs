/*
 * Shows the loading screen for 1.5 seconds, then loads the main scene.
 */
using UnityEngine; 
using System.Collections; 

public class LoadingSceneScript : MonoBehaviour 
{ 
	public UIPanel panel;
	
	void Start()
	{
		StartCoroutine(DelayLoadScene(1.5f));
	}
	
	
	void Update()
	{
	}
	
	IEnumerator DelayLoadScene(float _time)
	{
		yield return new WaitForSeconds(_time);
		
		Application.LoadLevel("main");
	}

	private AsyncOperation async = null;
	private bool IsLoadGame = false;
	
	/// <summary>
	/// Async alternative: IsLoadGame lets it start only once, and the panel fades as loading
	/// progresses, so progress 0.5 gives alpha 0.3.
	/// </summary>
	public IEnumerator StartLoad () 
	{  
		if(!IsLoadGame)
		{
			IsLoadGame = true;
			
			AsyncOperation async = Application.LoadLevelAsync("main");
			
			while (!async.isDone)
			{
				panel.alpha = 0.8f - async.progress;
				yield return true;
			}
		}
	}
}
