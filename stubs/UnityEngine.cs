// Stand-in for the Unity engine, which can't be had here: a plain headless engine with only the
// members that the scripts, the example and the tests call. It runs the scripts' messages,
// coroutines and scene loads frame by frame; it draws nothing, and audio, URLs and logs print a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>
		/// Clones a GameObject, or a component's GameObject, with its children at the root; fields that
		/// point inside the original point at the clone's counterparts.
		/// </summary>
		public static Object Instantiate(Object _original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = Copy(_original as GameObject ?? ((Component)_original).gameObject, map);
			foreach(KeyValuePair<Object, Object> pair in map)
			{
				if(!(pair.Key is MonoBehaviour))
					continue;
				for(Type t = pair.Key.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach(FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						field.SetValue(pair.Value, Counterpart(field.GetValue(pair.Key), map));
				}
			}
			Host.Toggle(clone, true);
			return map[_original];
		}

		static GameObject Copy(GameObject _source, Dictionary<Object, Object> _map)
		{
			GameObject clone = new GameObject(_source.name);
			clone.active = _source.active;
			clone.transform.localPosition = _source.transform.localPosition;
			clone.transform.localScale = _source.transform.localScale;
			_map[_source] = clone;
			_map[_source.transform] = clone.transform;
			foreach(Component c in _source.components)
			{
				Component copy = clone.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				if(c is Behaviour)
					((Behaviour)copy).enabled = ((Behaviour)c).enabled;
				_map[c] = copy;
			}
			foreach(Transform child in _source.transform.children)
				Copy(child.gameObject, _map).transform.parent = clone.transform;
			return clone;
		}

		static object Counterpart(object _value, Dictionary<Object, Object> _map)
		{
			if(_value is Object && _map.ContainsKey((Object)_value))
				return _map[(Object)_value];
			if(!(_value is Object[]))
				return _value;
			Array copy = (Array)((Array)_value).Clone();
			for(int i=0; i<copy.Length; i++)
				copy.SetValue(Counterpart(copy.GetValue(i), _map), i);
			return copy;
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object _obj)
		{
			// Only a GameObject is accepted here: a component throws InvalidCastException, while
			// Unity destroys just that component.
			Host.doomed.Add((GameObject)_obj);
		}

		/// <summary>
		/// A component passed here throws InvalidCastException in this stub, while Unity keeps the
		/// component's GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object _obj)
		{
			((GameObject)_obj).kept = true;
		}

		public static Object FindObjectOfType(Type _type)
		{
			return FindObjectsOfType(_type).FirstOrDefault();
		}

		/// <summary>
		/// Components of live objects that are active in the hierarchy, newest first.
		/// </summary>
		public static Object[] FindObjectsOfType(Type _type)
		{
			return Host.objects.Where(o => o.activeInHierarchy).Reverse().SelectMany(o => o.components).Where(_type.IsInstanceOfType).ToArray();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool kept;
		internal bool destroyed;
		public Transform transform;

		public GameObject(string _name = "New Game Object")
		{
			name = _name;
			transform = new Transform { gameObject = this };
			Host.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool _value)
		{
			bool was = activeInHierarchy;
			active = _value;
			if(was != activeInHierarchy)
				Host.Toggle(this, _value);
		}

		internal T Attach<T>(T _component) where T : Component
		{
			_component.gameObject = this;
			components.Add(_component);
			return _component;
		}

		public T AddComponent<T>() where T : Component
		{
			T c = Attach((T)Activator.CreateInstance(typeof(T), true));
			if(activeInHierarchy)
				Host.Switch(c, true);
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator _routine)
		{
			Host.Step(new Host.Routine { owner = this, body = _routine });
			return new Coroutine();
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		/// <summary>
		/// Setting the parent keeps the local position and scale here, so the object jumps with its
		/// new parent, while Unity's parent setter keeps the world position.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if(parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if(value != null)
					value.children.Add(this);
			}
		}

		/// <summary>
		/// Only the parents' local positions are added here, while Unity's position also applies
		/// the parents' rotation and scale.
		/// </summary>
		public Vector3 position
		{
			get
			{
				Vector3 p = parent == null ? new Vector3(0f, 0f, 0f) : parent.position;
				return new Vector3(p.x + localPosition.x, p.y + localPosition.y, p.z + localPosition.z);
			}
		}
	}

	/// <summary>
	/// The host program's part: the scene table, frames at 60 a second, and the application's pause.
	/// </summary>
	public static class Host
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float until;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> doomed = new List<GameObject>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static string nextScene;
		static List<Routine> routines = new List<Routine>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool building;
		static bool inFrame;
		static int frameCount;
		static float clock;

		public static void Run(float _seconds)
		{
			for(int i=(int)Math.Round(_seconds * 60f); i>0; i--)
				Frame();
		}

		public static void Frame()
		{
			inFrame = true;
			frameCount++;
			Time.deltaTime = Time.timeScale / 60f;
			clock += Time.deltaTime;
			foreach(AsyncOperation load in loads.ToArray())
				load.Step();
			MonoBehaviour[] live = Live();
			foreach(MonoBehaviour b in live.Where(b => !b.started && Runs(b)))
			{
				b.started = true;
				Call(b, "Start");
			}
			foreach(MonoBehaviour b in live.Where(b => b.started && Runs(b)))
				Call(b, "Update");
			Resume(false);
			foreach(MonoBehaviour b in Live().Where(b => b.started && Runs(b)))
				Call(b, "LateUpdate");
			Resume(true);
			foreach(GameObject go in doomed.ToArray())
				Kill(go);
			doomed.Clear();
			inFrame = false;
			if(nextScene != null)
				Load(nextScene);
		}

		public static void SendPause(bool _paused)
		{
			foreach(MonoBehaviour b in Live())
				Call(b, "OnApplicationPause", _paused);
		}

		internal static void Load(string _scene)
		{
			nextScene = null;
			if(inFrame)
			{
				nextScene = _scene;
				return;
			}
			foreach(GameObject go in objects.Where(o => o.transform.parent == null && !o.kept).ToArray())
				Kill(go);
			Application.loadedLevelName = _scene;
			int first = objects.Count;
			building = true;
			scenes[_scene]();
			building = false;
			foreach(GameObject go in objects.Skip(first).Where(o => o.transform.parent == null).ToArray())
				Toggle(go, true);
		}

		static MonoBehaviour[] Live()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
		}

		static bool Runs(MonoBehaviour _b)
		{
			return _b.enabled && !_b.gameObject.destroyed && _b.gameObject.activeInHierarchy;
		}

		static void Call(MonoBehaviour _b, string _message, params object[] _args)
		{
			string key = _b.GetType().FullName + "." + _message;
			if(!methods.ContainsKey(key))
				methods[key] = _b.GetType().GetMethod(_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(methods[key] != null)
				methods[key].Invoke(_b, _args);
		}

		/// <summary>
		/// Sends Awake (once) and OnEnable, or OnDisable, through a hierarchy whose activity changed;
		/// a scene being built wakes only once it is whole.
		/// </summary>
		internal static void Toggle(GameObject _go, bool _on)
		{
			if(building)
				return;
			foreach(Component c in _go.components.ToArray())
				Switch(c, _on);
			foreach(Transform child in _go.transform.children.Where(t => t.gameObject.active).ToArray())
				Toggle(child.gameObject, _on);
			if(!_on)
				routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
		}

		internal static void Switch(Component _c, bool _on)
		{
			MonoBehaviour b = _c as MonoBehaviour;
			if(building || b == null || b.gameObject.activeInHierarchy != _on)
				return;
			if(_on && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if(b.enabled && b.awoken && b.gameObject.activeInHierarchy == _on)
				Call(b, _on ? "OnEnable" : "OnDisable");
		}

		static void Kill(GameObject _go)
		{
			if(_go.destroyed)
				return;
			if(_go.activeInHierarchy)
			{
				_go.active = false;
				Toggle(_go, false);
			}
			_go.transform.parent = null;
			foreach(GameObject go in objects.Where(o => IsUnder(o.transform, _go)).ToArray())
			{
				go.destroyed = true;
				objects.Remove(go);
			}
			routines.RemoveAll(r => r.owner.gameObject.destroyed);
		}

		static bool IsUnder(Transform _t, GameObject _root)
		{
			return _t.gameObject == _root || _t.parent != null && IsUnder(_t.parent, _root);
		}

		internal static void Step(Routine _r)
		{
			routines.Remove(_r);
			if(!_r.body.MoveNext())
				return;
			_r.frame = frameCount;
			WaitForSeconds wait = _r.body.Current as WaitForSeconds;
			_r.until = wait == null ? 0f : clock + wait.seconds;
			routines.Add(_r);
		}

		/// <summary>
		/// WaitForSeconds waits scaled time, WaitForEndOfFrame the end of this frame, anything else
		/// the next frame.
		/// </summary>
		static void Resume(bool _endOfFrame)
		{
			foreach(Routine r in routines.ToArray())
			{
				bool atEnd = r.body.Current is WaitForEndOfFrame;
				if(routines.Contains(r) && atEnd == _endOfFrame && (atEnd || r.frame < frameCount && clock >= r.until))
					Step(r);
			}
		}
	}

	public class Coroutine
	{
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float _seconds)
		{
			seconds = _seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	/// <summary>
	/// Progress rises by a tenth a frame; the scene loads at the end of the frame it is done in.
	/// </summary>
	public class AsyncOperation
	{
		internal string scene;
		public float progress;
		public bool isDone;

		internal void Step()
		{
			progress = Math.Min(1f, (float)Math.Round(progress + 0.1f, 1));
			if(progress < 1f)
				return;
			isDone = true;
			Host.loads.Remove(this);
			Host.Load(scene);
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string _name)
		{
			Host.Load(_name);
		}

		public static AsyncOperation LoadLevelAsync(string _name)
		{
			AsyncOperation load = new AsyncOperation { scene = _name };
			Host.loads.Add(load);
			return load;
		}

		public static void OpenURL(string _url)
		{
			Console.WriteLine("open url: " + _url);
		}

		/// <summary>
		/// Only Korean or English here, taken from the process's UI culture, while Unity reports
		/// the device's language from a much longer list.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? SystemLanguage.Korean : SystemLanguage.English; }
		}
	}

	public enum SystemLanguage
	{
		English,
		Korean,
	}

	public static class Time
	{
		public static float timeScale = 1f;
		/// <summary>
		/// Set by Host.Frame to timeScale / 60, e.g. 0.5 / 60 at half speed, rather than measured
		/// from real time as in Unity.
		/// </summary>
		public static float deltaTime;
	}

	/// <summary>
	/// Kept as key=value lines in a file in the working directory, so values outlive the process.
	/// </summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		/// <summary>
		/// The file is read once; every change writes it whole.
		/// </summary>
		static Dictionary<string, string> Read()
		{
			if(values == null)
				values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			return values;
		}

		public static int GetInt(string _key)
		{
			string value;
			return Read().TryGetValue(_key, out value) ? int.Parse(value) : 0;
		}

		public static void SetInt(string _key, int _value)
		{
			Dictionary<string, string> all = Read();
			all[_key] = _value.ToString();
			File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll()
		{
			values = null;
			File.Delete(file);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float _x, float _y, float _z)
		{
			x = _x;
			y = _y;
			z = _z;
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float _x, float _y, float _width, float _height)
		{
			x = _x;
			y = _y;
			width = _width;
			height = _height;
		}
	}

	public static class Mathf
	{
		public static float Pow(float _f, float _p)
		{
			return (float)Math.Pow(_f, _p);
		}

		public static float Abs(float _f)
		{
			return Math.Abs(_f);
		}
	}

	public static class Debug
	{
		public static void Log(object _message)
		{
			Console.WriteLine(_message);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 720 by 1280 screen, while Unity reports the real display's size.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
	}

	/// <summary>
	/// A world unit is a pixel and the world's origin is the screen's centre.
	/// </summary>
	public class Camera : Behaviour
	{
		public Vector3 WorldToScreenPoint(Vector3 _p)
		{
			return new Vector3(_p.x + Screen.width / 2f, _p.y + Screen.height / 2f, _p.z);
		}
	}

	public class Texture : Object
	{
	}

	public enum TextureFormat
	{
		RGB24,
	}

	/// <summary>
	/// There is no frame buffer here: ReadPixels and Apply keep only the texture's size.
	/// </summary>
	public class Texture2D : Texture
	{
		public int width;
		public int height;

		public Texture2D(int _width, int _height, TextureFormat _format, bool _mipmap)
		{
			width = _width;
			height = _height;
		}

		public void ReadPixels(Rect _source, int _x, int _y)
		{
		}

		public void Apply()
		{
		}
	}

	public class Material : Object
	{
	}

	public class Animation : Behaviour
	{
		/// <summary>
		/// Always true, and nothing plays, while Unity returns false when the clip cannot be
		/// played.
		/// </summary>
		public bool Play(string _clip)
		{
			return true;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		bool playing;

		/// <summary>
		/// A source whose object is destroyed plays nothing.
		/// </summary>
		public bool isPlaying { get { return playing && !gameObject.destroyed; } }

		public void Play()
		{
			playing = true;
			Console.WriteLine("audio: play " + clip.name);
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip _clip, float _volume)
		{
			Console.WriteLine("audio: " + _clip.name + " at volume " + _volume.ToString(CultureInfo.InvariantCulture));
		}
	}
}
