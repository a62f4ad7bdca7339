using UnityEngine; 

public class SoundManager : MonoBehaviour 
{ 
	public AudioClip[] clips;

	static SoundManager instance;
	AudioSource source;

	void Awake()
	{
		instance = this;
		source = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Plays clips[_index] once; nothing while the sound setting is off.
	/// </summary>
	public static void PlaySound(int _index, float _volume)
	{
		if(!PlayerInfo.GetSoundOn())
			return;

		instance.source.PlayOneShot(instance.clips[_index], _volume);
	}
} 
