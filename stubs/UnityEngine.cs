// Stand-in for the Unity engine API that the scripts in src/ call; Unity itself is not here.
// Plain and small: one scene held in memory, messages sent by reflection, frames run by the host
// (the example program) through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>The engine's own side, which no script calls: the host builds the scene and runs it.</summary>
	public static class Engine
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Action> endOfFrame = new List<Action>();
		private static List<(MonoBehaviour owner, IEnumerator routine, float resumeAt)> coroutines = new();

		public static bool HasQuit { get; private set; }

		/// <summary>Sends a message to every object in the scene, active ones only unless told otherwise.</summary>
		public static void Send(string message, bool activeOnly = true, params object[] args)
		{
			foreach (GameObject gameObject in scene.ToArray())
			{
				if (!activeOnly || gameObject.activeSelf)
				{
					gameObject.Send(message, activeOnly, args);
				}
			}
		}

		/// <summary>Awake on every object, OnEnable on the active ones, then Start, as a scene load does.</summary>
		public static void Load()
		{
			// Unlike Unity, which calls Awake only on active objects and Start only on enabled
			// behaviours of active ones, both reach every object and behaviour here.
			Send("Awake", false);
			Send("OnEnable");
			Send("Start", false);
		}

		/// <summary>One frame of the given length: Update, due coroutines, OnGUI, then what waits for the frame's end.</summary>
		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Send("Update");
			foreach (var coroutine in coroutines.ToArray())
			{
				if (coroutine.resumeAt <= Time.time && coroutine.owner.gameObject.activeSelf)
				{
					// A routine whose owner is inactive stays queued and resumes once the owner is
					// reactivated, whereas Unity stops an object's coroutines when it is
					// deactivated.
					coroutines.Remove(coroutine);
					Step(coroutine.owner, coroutine.routine);
				}
			}
			Send("OnGUI");
			Input.keyUp = null;
			while (endOfFrame.Count > 0)
			{
				List<Action> waiting = endOfFrame;
				endOfFrame = new List<Action>();
				waiting.ForEach(action => action());
			}
		}

		/// <summary>Ends the run: OnApplicationQuit on every object.</summary>
		public static void Quit()
		{
			if (!HasQuit)
			{
				HasQuit = true;
				Send("OnApplicationQuit", false);
			}
		}

		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				float wait = routine.Current is WaitForSeconds pause ? pause.seconds : 0f;
				coroutines.Add((owner, routine, Time.time + wait));
			}
		}
	}

	public class Object
	{
		public string name;

		public static void Destroy(Object target)
		{
			if (target is GameObject gameObject)
			{
				// Removed at once and without its children, while Unity destroys at the end of the
				// frame and takes the children with it.
				Engine.scene.Remove(gameObject);
			}
			else if (target is Component component)
			{
				component.gameObject.components.Remove(component);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// One scene is ever loaded here, so every object already lives as long as the run.
		}

		public static implicit operator bool(Object target)
		{
			// Only null counts as false here; Unity's operator also gives false for a destroyed
			// object.
			return (object)target != null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;

		public static GameObject Find(string name)
		{
			return Engine.scene.FirstOrDefault(gameObject => gameObject.activeSelf && gameObject.name == name);
		}

		public T AddComponent<T>() where T : Component
		{
			// No Awake or OnEnable runs here, unlike Unity, which calls them at once on an active
			// object, so a component added after Engine.Load never gets Awake.
			T component = Activator.CreateInstance<T>();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public void SetActive(bool value)
		{
			// Deactivating sends no OnDisable and children are not affected, while Unity sends
			// OnDisable and the change reaches the hierarchy.
			bool enabling = value && !activeSelf;
			activeSelf = value;
			if (enabling)
			{
				Send("OnEnable", true);
			}
		}

		public void SendMessage(string methodName, object value)
		{
			// A missing receiver is silently ignored and inactive objects still get the message,
			// whereas Unity skips inactive objects and by default logs an error when there is no
			// receiver.
			Send(methodName, false, value);
		}

		internal void Send(string methodName, bool enabledOnly, params object[] args)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null && method.GetParameters().Length == args.Length && (!enabledOnly || behaviour.enabled))
				{
					method.Invoke(behaviour, args);
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetParent(Transform parent)
		{
			// The transform is not removed from a previous parent's list, as Unity's SetParent
			// does.
			parent.children.Add(this);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: changing it calls no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine to its first yield now; the frames run the rest.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Engine.Step(this, routine);
			return new Coroutine();
		}
	}

	public class Coroutine
	{
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Animator : Behaviour
	{
	}

	public class RectTransform : Component
	{
		public Vector2 sizeDelta;

		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	public static class Resources
	{
		/// <summary>Reads Resources/PATH.json beside the program into a new asset of the class named PATH, from this run's assemblies.</summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			Type type = AssemblyLoadContext.GetLoadContext(typeof(Resources).Assembly).Assemblies.Select(assembly => assembly.GetType(path)).FirstOrDefault(found => found != null);
			if (!File.Exists(file) || type == null)
			{
				return null;
			}
			Object asset = (Object)Activator.CreateInstance(type, true);
			var options = new JsonSerializerOptions { IncludeFields = true };
			foreach (JsonProperty property in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
			{
				FieldInfo field = type.GetField(property.Name);
				field?.SetValue(asset, property.Value.Deserialize(field.FieldType, options));
			}
			asset.name = path;
			return asset;
		}
	}

	/// <summary>Kept in memory and written by Save to a file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(Values[key]) : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? Values[key] : defaultValue; }

		public static void Save()
		{
			// Only Save writes the file; Unity also writes preferences to disk when the
			// application quits.
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		public static void DeleteAll()
		{
			Values.Clear();
			File.Delete(FilePath);
		}
	}

	public enum RuntimePlatform
	{
		IPhonePlayer,
		Android
	}

	public static class Application
	{
		/// <summary>
		/// Always Android here, whatever the machine, whereas Unity reports the running platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get; set; }

		/// <summary>As on a phone, the run ends once the current frame is done.</summary>
		public static void Quit()
		{
			Engine.endOfFrame.Add(Engine.Quit);
		}
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		/// <summary>The key released in this frame, set by the host.</summary>
		public static KeyCode? keyUp;

		public static bool GetKeyUp(KeyCode key)
		{
			return keyUp == key;
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static float timeScale = 1f;
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class Texture2D : Object
	{
		/// <summary>The first bytes of every PNG file.</summary>
		internal static readonly byte[] pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		private int width;
		private int height;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>A PNG of the texture's size, every pixel transparent black as a new texture here is.</summary>
		public byte[] EncodeToPNG()
		{
			var pixels = new MemoryStream();
			using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				zlib.Write(new byte[(1 + width * 4) * height]);
			}
			var header = new MemoryStream();
			foreach (int value in new[] { width, height })
			{
				header.Write(BigEndian((uint)value));
			}
			header.Write(new byte[] { 8, 6, 0, 0, 0 });
			var png = new MemoryStream();
			png.Write(pngSignature);
			WriteChunk(png, "IHDR", header.ToArray());
			WriteChunk(png, "IDAT", pixels.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(Stream png, string type, byte[] data)
		{
			byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in typed)
			{
				crc ^= b;
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			png.Write(BigEndian((uint)data.Length));
			png.Write(typed);
			png.Write(BigEndian(~crc));
		}

		private static byte[] BigEndian(uint value)
		{
			return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 value)
		{
			return new Vector2(value.x, value.y);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color
	{
		public string name;

		public static Color green { get { return new Color { name = "green" }; } }
		public static Color red { get { return new Color { name = "red" }; } }
	}

	public enum TextAnchor
	{
		UpperCenter
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		/// <summary>No screen here: the label's text goes to the console.</summary>
		public static void Label(Rect position, string text, GUIStyle style)
		{
			Console.WriteLine(text);
		}
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class CreateAssetMenuAttribute : Attribute
	{
		public string fileName;
		public string menuName;
		public int order;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}
}

namespace UnityEngine.UI
{
	public class RawImage : Behaviour
	{
		/// <summary>
		/// Null here when no RectTransform was added, whereas Unity's UI graphics always carry one.
		/// </summary>
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}
}
