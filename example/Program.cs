/*
 * Program reads commands from standard input and drives a headless run of the game. Start
 * registers the two scene builders and loads "loading", and the "load" command later brings up
 * "main". BuildMain creates every object and fills the scripts' public fields while the host is
 * still building the scene, so the scripts' Awake and OnEnable run only after everything is wired.
 * Execute checks each command against the current scene, calls into the game scripts, then usually
 * advances one frame, and State prints a snapshot read back from objects and static fields.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: builds the two scenes in code, wired through the scripts' public
/// fields, and turns typed commands into the frames, taps and button presses a phone would deliver.
/// </summary>
public static class Program
{
	/// <summary>
	/// Each command is padded with spaces so the Contains test in Execute matches whole words only:
	/// "tap" matches " tap ", but "ta" becomes " ta ", which is not found.
	/// </summary>
	const string mainCommands = " tap pause resume countend replay leaderboard skin review skinclose share shareclose scroll sound ";

	/// <summary>
	/// Set by the scene builders and read by Execute and State; after a scene load they point at
	/// the objects of the scene built last.
	/// </summary>
	static LoadingSceneScript loading;
	static PlayerInfo playerInfo;
	static InputManager input;
	static GameOverObject gameOver;
	static ShareDialog shareDialog;
	static SkinDialog skinDialog;
	static GameObject[] skinButtons;
	static PlayCount playCount;
	static ScrollBar scrollBar;
	static OSActive[] osObjects;

	/// <summary>
	/// Runs until standard input ends, when ReadLine gives null; a plugin dialog may read the next
	/// line itself as its answer.
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		while((line = Console.ReadLine()) != null)
		{
			Execute(line);
		}
	}

	/// <summary>
	/// The scene table must be filled before LoadLevel, because loading a scene calls its builder
	/// from that table.
	/// </summary>
	public static void Start()
	{
		Host.scenes["loading"] = BuildLoading;
		Host.scenes["main"] = BuildMain;
		Time.timeScale = 1f;
		Application.LoadLevel("loading");
	}

	static void BuildLoading()
	{
		loading = Add<LoadingSceneScript>("loading");
		loading.panel = Add<UIPanel>("panel", loading.gameObject);
	}

	/// <summary>
	/// The share dialog is built before PlayerInfo, which keeps a reference to it; dialogs, the
	/// monster template, the game-over panel and the countdown start inactive, so their OnEnable
	/// runs only when the game shows them.
	/// </summary>
	static void BuildMain()
	{
		GameObject camera = Make("camera");
		CameraMovement cameraMovement = camera.AddComponent<CameraMovement>();

		shareDialog = Make("share dialog", null, false).AddComponent<ShareDialog>();
		shareDialog.points = Objects("point", 4, shareDialog.gameObject);
		for(int i=0; i<4; i++)
		{
			// i = 0..3 gives (-300, 250), (300, 250), (-300, -250) and (300, -250), one point per
			// corner.
			shareDialog.points[i].transform.localPosition = new Vector3(i%2 == 0 ? -300f : 300f, i < 2 ? 250f : -250f, 0f);
		}
		shareDialog.camera = camera.AddComponent<Camera>();
		shareDialog.score = Score("share score");
		shareDialog.tweenScale = Add<TweenScale>("share scale", shareDialog.gameObject);
		shareDialog.tweenAlpha = Add<TweenAlpha>("share alpha", shareDialog.gameObject);
		shareDialog.blurEffect = camera.AddComponent<BlurEffect>();
		shareDialog.snsAtlas = Add<UIAtlas>("sns atlas");
		shareDialog.snsAtlasDeck = Many<UIAtlas>("sns", 3);

		playerInfo = Add<PlayerInfo>("player info");
		playerInfo.maps = Objects("map", 3);
		playerInfo.monsterAtlas = Add<UIAtlas>("monster atlas");
		playerInfo.monsterAtlasDeck = Many<UIAtlas>("monster", 3);
		playerInfo.shareDialog = shareDialog;
		playerInfo.labelStr = new string[]{"게임이 마음에 드셨나요? 리뷰를 남기고 새 몬스터를 받으세요!", "Enjoying the game? Leave a review and get a new monster!"};
		playerInfo.spriteAnimation = Many<UISpriteAnimation>("monster animation", 2);

		Add<SingletonManager>("singleton manager").audioClip = new AudioClip { name = "bgm" };
		// Seventeen clips named "sound 0" to "sound 16", so SoundManager.PlaySound must get an
		// index from 0 to 16.
		Add<SoundManager>("sound manager").clips = Enumerable.Range(0, 17).Select(i => new AudioClip { name = "sound " + i }).ToArray();

		skinDialog = Make("skin dialog", null, false).AddComponent<SkinDialog>();
		skinDialog.items = Many<SkinItem>("skin item", 3, skinDialog.gameObject);
		skinButtons = new GameObject[3];
		for(int i=0; i<3; i++)
		{
			// The key equals the index, so the "skin n" command picks skinButtons[n], whose parent
			// is items[n].
			skinDialog.items[i].key = i;
			skinButtons[i] = Make("button", skinDialog.items[i].gameObject);
			skinDialog.items[i].selectMark = Make("mark", skinDialog.items[i].gameObject);
		}
		skinDialog.tweenScale = Add<TweenScale>("skin scale", skinDialog.gameObject);
		skinDialog.tweenAlpha = Add<TweenAlpha>("skin alpha", skinDialog.gameObject);
		skinDialog.camera = cameraMovement;
		skinDialog.monsterObj = Objects("skin monster", 3, skinDialog.gameObject);
		skinDialog.monsterLockObj = Objects("lock", 3, skinDialog.gameObject);
		// Only the skin dialog is listed, so CameraMovement.OnQuitPopup hides just that dialog.
		cameraMovement.popups = new GameObject[]{skinDialog.gameObject};

		input = Add<InputManager>("input manager");
		input.scoreObj = Score("score");
		GameObject field = Make("field");
		input.baseCracker = Make("monster", field, false).AddComponent<CrackMovement>();
		input.baseCracker.transform.localScale = new Vector3(600f, 600f, 1f);
		input.baseCracker.colliderObj = Objects("collider", 2, input.baseCracker.gameObject);
		input.baseCracker.sprite = Add<UISprite>("sprite", input.baseCracker.gameObject);
		input.baseCracker.comboLabel = Make("combo", field, false).AddComponent<UILabel>();
		input.clearTween = Many<TweenScale>("clear", 5);
		input.clearTweenAlpha = Many<TweenAlpha>("clear alpha", 2);
		input.CrackAnimation = Add<Animation>("crack animation");
		input.CrackAtals = Add<UIAtlas>("crack atlas");
		input.CrackAtalsDeck = Many<UIAtlas>("crack", 5);
		gameOver = Make("game over", null, false).AddComponent<GameOverObject>();
		gameOver.scoreObj = Score("final score");
		input.clear_animation = Objects("clear animation", 3);
		// Moved under the game-over panel so it shows and hides with that panel.
		input.clear_animation[2].transform.parent = gameOver.transform;
		input.teethClearAnimation = Many<TweenPosition>("teeth", 2);
		input.countObj = Make("countdown", null, false);
		// The label keeps the object's name "countdown", which is how Countdowns and the
		// "countend" command find it.
		input.countObj.AddComponent<UILabel>().text = "3";

		playCount = Add<PlayCount>("play count");
		playCount.label = Add<UILabel>("play count label", playCount.gameObject);
		scrollBar = Add<ScrollBar>("scroll");
		scrollBar.bar = Add<UIScrollBar>("bar", scrollBar.gameObject);
		scrollBar.sprite = Add<UISprite>("scroll mark", scrollBar.gameObject);
		scrollBar.barSprite = Add<UISprite>("bar sprite", scrollBar.gameObject);
		osObjects = new OSActive[]{Add<OSActive>("android"), Add<OSActive>("ios")};
		osObjects[0].os = OSActive.OS.ANDROID;
		osObjects[1].os = OSActive.OS.IOS;
	}

	/// <summary>
	/// Six digit sprites and eight effects, under a parent that LastScoreUpdate scales.
	/// </summary>
	static ScoreObject Score(string _name)
	{
		GameObject holder = Make(_name);
		ScoreObject score = Add<ScoreObject>(_name + " digits", holder);
		score.gameObject.AddComponent<UIGrid>();
		score.sprite = Many<UISprite>("digit", 6, score.gameObject);
		score.effect_split = Many<UISprite>("digit effect", 6, holder);
		// The effects are created inactive, unlike the digit sprites.
		score.effect = Objects("effect", 8, holder, false);
		score.baseScoreEffect = Objects("best effect", 1, holder, false);
		score.tweenPos = Many<TweenPosition>("score move", 1, holder);
		return score;
	}

	static GameObject Make(string _name, GameObject _parent = null, bool _active = true)
	{
		GameObject go = new GameObject(_name);
		go.SetActive(_active);
		if(_parent != null)
			go.transform.parent = _parent.transform;
		return go;
	}

	static T Add<T>(string _name, GameObject _parent = null) where T : Component
	{
		return Make(_name, _parent).AddComponent<T>();
	}

	static T[] Many<T>(string _name, int _count, GameObject _parent = null) where T : Component
	{
		// Names get an index suffix, e.g. Many<UISprite>("digit", 3) makes "digit 0", "digit 1"
		// and "digit 2".
		return Enumerable.Range(0, _count).Select(i => Add<T>(_name + " " + i, _parent)).ToArray();
	}

	static GameObject[] Objects(string _name, int _count, GameObject _parent = null, bool _active = true)
	{
		return Enumerable.Range(0, _count).Select(i => Make(_name + " " + i, _parent, _active)).ToArray();
	}

	/// <summary>
	/// Runs one command; every input but wait and state is followed by one frame.
	/// </summary>
	public static void Execute(string _line)
	{
		// Extra spaces are dropped, and a blank line does nothing.
		string[] words = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
			return;
		// Only the second word is used; any words after it are ignored.
		string arg = words.Length > 1 ? words[1] : null;
		// && binds tighter than ||, so the command is refused when it is a main command outside
		// "main", or "load" outside "loading"; "wait", "state" and unknown words pass in either
		// scene.
		if(mainCommands.Contains(" " + words[0] + " ") && Application.loadedLevelName != "main" || words[0] == "load" && Application.loadedLevelName != "loading")
		{
			Console.WriteLine(words[0] + ": not in the " + Application.loadedLevelName + " scene");
			return;
		}
		switch(words[0])
		{
			// Runs seconds × 60 frames, rounded, e.g. "wait 0.5" gives 30 frames and "wait 0.01"
			// gives 1; the invariant culture makes "." the decimal point.
			case "wait": Host.Run(float.Parse(arg, CultureInfo.InvariantCulture)); return;
			case "state": State(); return;
			// Tap runs its own frame after each tap, so it returns before the shared frame.
			case "tap": Tap(arg == null ? 1 : int.Parse(arg)); return;
			case "pause": Host.SendPause(true); break;
			case "resume": Host.SendPause(false); break;
			case "countend":
				UILabel countdown = Countdowns().FirstOrDefault();
				if(countdown == null)
				{
					Console.WriteLine("no countdown");
					return;
				}
				// Destroy is deferred, so the label stays until the frame at the end of Execute
				// removes it.
				Object.Destroy(countdown.gameObject);
				input.OnCountEnd();
				break;
			case "replay": input.OnReplay(); break;
			case "leaderboard": playerInfo.OnLeaderBoard(); break;
			// StartCoroutine runs the coroutine's first step at once; later steps run during
			// frames.
			case "load": loading.StartCoroutine(loading.StartLoad()); break;
			case "skin":
				if(arg == null)
					skinDialog.gameObject.SetActive(true);
				else
					skinDialog.OnSelect(skinButtons[int.Parse(arg)]);
				break;
			case "review": skinDialog.GoReview(); break;
			case "skinclose": skinDialog.OnQuitPopup(); break;
			case "share": shareDialog.ScreenShot(); break;
			case "shareclose": shareDialog.OnQuitPopup(); break;
			case "scroll": scrollBar.bar.scrollValue = float.Parse(arg, CultureInfo.InvariantCulture); break;
			case "sound":
				// Any argument other than "on", or none, turns sound off.
				PlayerInfo.SetSoundOn(arg == "on");
				SingletonManager.SetVolume(1f);
				break;
			default:
				// Unknown commands run no frame.
				Console.WriteLine("unknown command: " + _line.Trim());
				return;
		}
		Host.Frame();
	}

	/// <summary>
	/// Taps the oldest live piece on its active collider, then runs a frame.
	/// </summary>
	static void Tap(int _count)
	{
		for(int i=0; i<_count; i++)
		{
			// FindObjectsOfType lists the newest objects first, so the last entry is the oldest
			// live piece; the inactive template baseCracker is never listed.
			CrackMovement piece = (CrackMovement)Object.FindObjectsOfType(typeof(CrackMovement)).LastOrDefault();
			if(piece == null)
			{
				Console.WriteLine("no piece");
				return;
			}
			input.OnCrack(piece.colliderObj.First(c => c.activeSelf));
			// Destroy takes effect at the end of a frame, so without this frame the next tap would
			// find the same, already cracked piece again.
			Host.Frame();
		}
	}

	static void State()
	{
		Print("scene", Application.loadedLevelName);
		if(Application.loadedLevelName == "loading")
		{
			// The loading scene has only this panel, so nothing else is printed there.
			Print("loading alpha", F(loading.panel.alpha));
			return;
		}
		Object[] pieces = Object.FindObjectsOfType(typeof(CrackMovement));
		Print("stage", InputManager.GAME_STAGE + ", crack atlas: " + input.CrackAtals.replacement.name);
		Print("score", Digits(input.scoreObj) + ", size " + F(input.scoreObj.transform.parent.localScale.x));
		// For the oldest piece, the index of its first active collider, or -1 if none is active.
		Print("pieces", pieces.Length + (pieces.Length == 0 ? "" : ", collider " + Array.FindIndex(((CrackMovement)pieces.Last()).colliderObj, c => c.activeSelf)));
		Print("time scale", F(Time.timeScale) + ", countdowns: " + Countdowns().Length);
		Print("game over", (InputManager.GAME_END_STATE ? "yes" : "no") + (gameOver.gameObject.activeSelf ? ", panel shown" : ""));
		// "-" while the final-score digits object is inactive.
		Print("final", gameOver.scoreObj.gameObject.activeSelf ? Digits(gameOver.scoreObj) : "-");
		Print("best", PlayerInfo.GetBestScore().ToString());
		Print("plays", playCount.label.text);
		Print("skin", PlayerInfo.GetSkin() + ", owned" + Keys(PlayerInfo.IsSkinHaved) + ", atlas: " + playerInfo.monsterAtlas.replacement.name
			+ ", map " + Array.FindIndex(playerInfo.maps, m => m.activeSelf) + ", " + playerInfo.spriteAnimation[0].framesPerSecond + " fps");
		Print("music", (SingletonManager.Game_BGM.isPlaying ? "playing" : "stopped") + ", volume " + F(SingletonManager.Game_BGM.volume));
		Print("share dialog", shareDialog.gameObject.activeSelf ? "shown, score " + Digits(shareDialog.score) + ", atlas: " + shareDialog.snsAtlas.replacement.name : "hidden");
		Print("skin dialog", skinDialog.gameObject.activeSelf ? "open, selected" + Keys(k => skinDialog.items[k].selectMark.activeSelf)
			+ ", locked" + Keys(k => skinDialog.monsterLockObj[k].activeSelf) : "closed");
		// A disabled scroll mark prints "hidden" rather than a position.
		Print("scroll mark", scrollBar.sprite.enabled ? F(scrollBar.sprite.transform.localPosition.y) : "hidden");
		Print("os", string.Join(", ", osObjects.Select(o => o.os + (o.gameObject.activeSelf ? " shown" : " hidden"))));
	}

	/// <summary>
	/// Matches by name, and only objects active in the hierarchy, so a hidden countdown is not
	/// counted.
	/// </summary>
	static UILabel[] Countdowns()
	{
		return Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Where(l => l.name == "countdown").ToArray();
	}

	static void Print(string _label, string _value)
	{
		Console.WriteLine(_label + ": " + _value);
	}

	/// <summary>
	/// Up to two decimals without trailing zeros, e.g. 2 gives "2" and 1.5 gives "1.5".
	/// </summary>
	static string F(float _value)
	{
		// Adding 0 turns -0 into 0.
		return (_value + 0f).ToString("0.##", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Lists the passing keys 0 to 2, each with a leading space, e.g. " 0 2" when 0 and 2 pass, or
	/// "" when none pass.
	/// </summary>
	static string Keys(Func<int, bool> _test)
	{
		return string.Concat(Enumerable.Range(0, 3).Where(_test).Select(k => " " + k));
	}

	/// <summary>
	/// The number that the shown digit sprites spell, highest digit first.
	/// </summary>
	static string Digits(ScoreObject _score)
	{
		// The last two characters of each enabled, named sprite are read as a number, and the
		// sprites are reversed so the last sprite comes first: names ending "07" at index 0 and
		// "03" at index 1 give "37".
		string digits = string.Concat(_score.sprite.Reverse().Where(s => s.enabled && s.spriteName != null).Select(s => int.Parse(s.spriteName.Substring(s.spriteName.Length - 2))));
		return digits == "" ? "0" : digits;
	}
}
