/*
 * Persists player progress in PlayerPrefs and caches the best score, play count, skin and sound
 * setting in statics. Awake copies inspector references into static fields so the static methods
 * can reach scene objects such as atlases, maps and the share dialog. Skin ownership is a flag per
 * skin index, granted by play count, by accepting the review prompt, or from the start for skin 0.
 * Applying a skin swaps the monster atlas, the active map and the animation speed together.
 */
using UnityEngine; 
using IgaworksUnityPluginAOS;

public class PlayerInfo : MonoBehaviour 
{
	const string best_score_key 	= "best_score_06";
	const string play_cnt_key 		= "play_cnt_01";
	const string current_skin_key 	= "current_skin";
	/// <summary>
	/// This key is a prefix and the skin index is appended, so skin 2's flag lives under
	/// "skin_have_2".
	/// </summary>
	const string skin_have_key 		= "skin_have_";
	const string sound_on_key 		= "sound_on";
	const string current_cracker_key= "current_cracker";
	const string last_stage_key 	= "last_stage_03";
	
	static int BEST_SCORE;
	static int PLAY_CNT;
	static int CURRENT_SKIN;
	static int LAST_STAGE;
	static bool SOUND_ON;
	static int CURRENT_CRACKER;
	
	public GameObject[] maps;
	static GameObject[] Maps;
	
	public UIAtlas monsterAtlas;
	static UIAtlas monsterAtlas_s;
	public UIAtlas[] monsterAtlasDeck;
	static UIAtlas[] monsterAtlasDeck_s;

	public ShareDialog shareDialog;
	static ShareDialog shareDialog_s;

	public string[] labelStr;
	static string[] labelStr_static;

	public UISpriteAnimation[] spriteAnimation;
	static UISpriteAnimation[] spriteAnimation_s;
	
	/// <summary>
	/// Awake must run before SetSkin or SetBestScore is called, since both use the statics filled
	/// here.
	/// </summary>
	void Awake()
	{
		labelStr_static = labelStr;

		spriteAnimation_s = spriteAnimation;

		shareDialog_s = shareDialog;

		monsterAtlas_s = monsterAtlas;
		monsterAtlasDeck_s = monsterAtlasDeck;

		Application.targetFrameRate = 60;
		
		Maps = maps;
		
		BEST_SCORE = PlayerPrefs.GetInt(best_score_key);
		PLAY_CNT = PlayerPrefs.GetInt(play_cnt_key);
		CURRENT_SKIN = PlayerPrefs.GetInt(current_skin_key);
		
		// Skin 0 is marked owned before the saved skin is applied.
		PurchaseSkin(0);
		
		// The setting is stored inverted, with 0 meaning on, so a fresh install with no key reads
		// as sound on.
		SOUND_ON = PlayerPrefs.GetInt(sound_on_key) == 0;

		SetSkin(CURRENT_SKIN);
	}

	
	void Update()
	{
	}
	
	public void OnLeaderBoard()
	{
		testGPGMenu.OnLeaderBoard();
	}

	public static int GetLastStage()
	{
		return PlayerPrefs.GetInt(last_stage_key);
	}
	
	public static void SetLastStage(int _stage)
	{
		// Only a higher stage is saved, so replaying an earlier stage never lowers progress.
		if(_stage > GetLastStage())
		{
			Adbrix.firstTimeExperience("stageClear" + _stage);
			PlayerPrefs.SetInt(last_stage_key, _stage);

			CrackerDialog.isNeedUpdate = true;
		}
	}
	
	public static int GetCurrentCracker()
	{
		return PlayerPrefs.GetInt(current_cracker_key);
	}
	
	public static void SetCurrentCracker(int _index)
	{
		PlayerPrefs.SetInt(current_cracker_key, _index);
	}
	
	public static bool SetBestScore(int _score)
	{
		// Every score is submitted to the leaderboard, but only a new best is saved and opens the
		// share dialog.
		testGPGMenu.SummitScore(_score);
		
		if (_score > BEST_SCORE)
		{
			BEST_SCORE = _score;
			PlayerPrefs.SetInt(best_score_key, BEST_SCORE);
			BEST_SCORE = PlayerPrefs.GetInt(best_score_key);
			
			shareDialog_s.Show(_score);
			return true;
		}
		return false;
		
	}
	
	public static bool IsSkinHaved(int _key)
	{
		return PlayerPrefs.GetInt(skin_have_key + _key) == 1;
	}
	
	public static void PurchaseSkin(int _key)
	{
		// An already-owned skin returns early, so the first-time event fires once per skin.
		if(IsSkinHaved(_key))
			return;
		
		Adbrix.firstTimeExperience("completeGetMonster" + _key);
		PlayerPrefs.SetInt(skin_have_key + _key, 1);
	}

	public static int GetBestScore()
	{
		return BEST_SCORE;
	}

	public static int GetPlayCnt()
	{
		return PLAY_CNT;
	}
	
	public static void AddPlayCnt()
	{
		Adbrix.retention("gamePlay");
		PLAY_CNT++;
		PlayerPrefs.SetInt(play_cnt_key, PLAY_CNT);
		
		// Checked on every play from the 50th on; PurchaseSkin ignores repeats.
		if(PLAY_CNT > 49)
		{
			PurchaseSkin(2);
		}
		
		// Only the fifth play asks for a review, using label 0 on Korean systems and label 1
		// otherwise. Accepting grants skin 1 and opens the store page.
		if(PLAY_CNT==5)
		{
			string str = string.Empty;
			if(Application.systemLanguage == SystemLanguage.Korean)
				str = labelStr_static[0];
			else
				str = labelStr_static[1];

			DialogManager.Instance.ShowSelectDialog(string.Empty, str, delegate(bool success) {                
                if (success == true)
				{
					Adbrix.firstTimeExperience("completeReview");
					PurchaseSkin(1);
					Application.OpenURL("market://details?id=com.example.monstercracker");
				}
            });			
		}		
	}
	
	public static int GetSkin()
	{
		return CURRENT_SKIN;
	}
	
	public static void SetSkin(int _key)
	{
		Adbrix.retention("SetSkinMonster" + _key);


		CURRENT_SKIN = _key;
		PlayerPrefs.SetInt(current_skin_key, CURRENT_SKIN);
		
		monsterAtlas_s.replacement = monsterAtlasDeck_s[_key];
		
		// Only the map at the skin's index stays active.
		for(int i=0; i<Maps.Length; i++)
		{
			Maps[i].SetActive(i==_key);
		}

		// Skin 1 animates at 12 frames per second and every other skin at 6. Reset restarts both
		// animations at the new rate.
		if(_key == 1)
		{
			spriteAnimation_s[0].framesPerSecond = 12;
			spriteAnimation_s[1].framesPerSecond = 12;
	
			spriteAnimation_s[0].Reset();
			spriteAnimation_s[1].Reset();
		}
		else
		{
			spriteAnimation_s[0].framesPerSecond = 6;
			spriteAnimation_s[1].framesPerSecond = 6;
			
			spriteAnimation_s[0].Reset();
			spriteAnimation_s[1].Reset();
		}
	}
	
	public static bool GetSoundOn()
	{
		return SOUND_ON;
	}
	
	public static void SetSoundOn(bool _state)
	{
		if(_state)
			PlayerPrefs.SetInt(sound_on_key, 0);
		else
			PlayerPrefs.SetInt(sound_on_key, 1);
			
		SOUND_ON = _state;
	}
} 
