/*
 * Owns one looping background-music source on the persistent BGMObject singleton and exposes
 * static stop, play and volume controls.
 */
using UnityEngine; 

public class SingletonManager : MonoBehaviour 
{
	public static AudioSource Game_BGM;
	public AudioClip audioClip;

	void Awake()
	{
		// Game_BGM is static and its object survives scene loads, so Awake in later scenes finds
		// it set and doesn't create a second source.
		if(Game_BGM == null)
		{
			GameObject bgmObj = Singleton<BGMObject>.Instance.gameObject;
			Game_BGM = bgmObj.AddComponent<AudioSource>(); 
			Game_BGM.clip = audioClip;
			Game_BGM.Play();
			Game_BGM.loop = true;
		}
	}
	
	void Update () 
	{
	}

	public static void Stop()
	{
		if(Game_BGM == null)
			return;

		Game_BGM.Stop();
	}
	
	public static void Play()
	{
		if(Game_BGM == null)
			return;
	
		// Returns early while already playing, so a resume doesn't restart the track.
		if(Game_BGM.isPlaying)
			return;

		Game_BGM.Play();
	}

	public static void SetVolume(float _v, bool _force = false)
	{
		// _force sets the volume regardless of the sound setting; otherwise the volume is 0 while
		// sound is off.
		if(_force)
		{
			Game_BGM.volume = _v;		
			return;
		}
		
		if(!PlayerInfo.GetSoundOn() )
			_v = 0;
		
		Game_BGM.volume = _v;
	}
}
