// Stand-in for UnityEngine's runtime services that src/ calls: Time, Screen (a phone in portrait),
// Application.LoadLevel, PlayerPrefs (kept in a file), Resources (prefabs the host registers),
// Debug, Camera (orthographic), audio, renderers and the attributes src/ uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double m_Time, m_Real;
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		public static float time { get { return (float)m_Time; } }
		public static float realtimeSinceStartup { get { return (float)m_Real; } }

		internal static void Advance(float seconds)
		{
			frameCount++;
			deltaTime = seconds * timeScale;
			m_Time += deltaTime;
			m_Real += seconds;
		}

		internal static void Reset()
		{
			m_Time = m_Real = 0;
			deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 1080 by 1920 and these are settable fields, where Unity reports
		/// the device's size through read-only properties.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class Application
	{
		/// <summary>Loads a scene the host registered, at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// A warning prints exactly like a plain log line, with no mark of its own, where Unity
		/// logs it as a warning.
		/// </summary>
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Engine.Log("Error: " + (message == null ? "Null" : message.ToString())); }
	}

	/// <summary>PlayerPrefs kept in a text file (one key a line), written on every change.</summary>
	public static class PlayerPrefs
	{
		static string path = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		/// <summary>Sets the file that holds the prefs (host only).</summary>
		public static string FilePath
		{
			get { return path; }
			set { path = value; values = null; }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				return values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in values) lines.Add(Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value));
			File.WriteAllLines(path, lines);
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static string GetString(string key) { return GetString(key, ""); }

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return Values.ContainsKey(key) && int.TryParse(values[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue) { return Values.ContainsKey(key) ? values[key] : defaultValue; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		static Resources() { Engine.Resetting += assets.Clear; }

		/// <summary>Registers an asset under its Resources path (host only).</summary>
		public static void Register(string path, Object asset) { assets[path] = asset; }

		public static Object Load(string path)
		{
			Object asset;
			return assets.TryGetValue(path, out asset) ? asset : null;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 10f;

		public static Camera main
		{
			get
			{
				foreach (GameObject root in Engine.Roots())
					foreach (Camera c in root.GetComponentsInChildren<Camera>())
						if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>
		/// Both conversions always use an orthographic projection sized by orthographicSize, where
		/// a Unity camera can also be perspective.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((local.x / w + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { m_Name = name; }
	}

	/// <summary>Plays nothing: PlayOneShot and Play print the clip's name unless muted.</summary>
	public class AudioSource : Behaviour
	{
		public bool mute;
		public bool loop;
		public AudioClip clip;

		public void PlayOneShot(AudioClip clip) { if (!mute && clip != null) Engine.Log("sound: " + clip.name); }
		public void Play() { if (!mute && clip != null) Engine.Log("music: " + clip.name + (loop ? " (loop)" : "")); }
	}

	public class TextAsset : Object
	{
		public string text;
		public TextAsset(string text) { this.text = text; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material(string name) { m_Name = name; }
	}

	public class Renderer : Component
	{
		public Material material;
		public int sortingOrder;
		public string sortingLayerName;
	}

	public class ParticleSystem : Component { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type;
		public RequireComponent(Type type) { m_Type = type; }
	}
}

/// <summary>Obfuscator markers that src/ carries: plain attributes with no effect.</summary>
public sealed class NotRenamedAttribute : System.Attribute { }
public sealed class NotConvertedAttribute : System.Attribute { }
