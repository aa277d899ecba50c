// Stand-in for the Unity engine: time, input, screen, application, logging, saved preferences,
// coroutine instructions and attributes, and EngineHost, the host program's handle on the stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's handle: scenes, frames, input, and starting over.</summary>
	public static class EngineHost
	{
		public static bool quitRequested { get; internal set; }

		public static void RegisterScene(int index, Action build) { World.scenes[index] = build; }
		public static void Frame(float seconds) { World.Frame(seconds); }
		public static void PressKey(KeyCode key) { Input.pressed.Add(key); }
		public static void Tilt(Vector3 acceleration) { Input.acceleration = acceleration; }
		public static void AddLayer(string name, int layer) { LayerMask.layers[name] = layer; }

		/// <summary>A finger goes down, or moves when it is down already; in pixels.</summary>
		public static void Touch(int fingerId, float x, float y) { Input.fingers[fingerId] = new Vector2(x, y); }
		public static void Lift(int fingerId) { Input.fingers.Remove(fingerId); }

		/// <summary>Starts over from nothing: objects, scenes, time, input, preferences, and the scripts' static fields, as a new start of the program.</summary>
		public static void Reset()
		{
			foreach (GameObject go in World.objects)
				foreach (Component c in go.components)
					c.destroyed = go.destroyed = true;
			World.objects.Clear();
			World.destroys.Clear();
			World.invokes.Clear();
			World.routines.Clear();
			World.scenes.Clear();
			World.pendingScene = -1;
			World.fixedClock = 0;
			Physics.triggers.Clear();
			Physics.contacts.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			Input.Clear();
			PlayerPrefs.values.Clear();
			LayerMask.Clear();
			Random.source = new System.Random(0);
			quitRequested = false;
			Assembly engine = typeof(Object).Assembly;
			var scripts = AppDomain.CurrentDomain.GetAssemblies().Where(a => a == engine || a.GetReferencedAssemblies().Any(n => n.Name == engine.GetName().Name));
			foreach (Type type in scripts.SelectMany(a => a.GetTypes()))
				for (Type t = type; t != null && t.IsSubclassOf(typeof(MonoBehaviour)) && !t.ContainsGenericParameters; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsLiteral)
							f.SetValue(null, null);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>(), last = new Dictionary<int, Vector2>();

		public static Touch[] touches { get; private set; } = new Touch[0];
		public static Vector3 acceleration { get; internal set; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		/// <summary>The device has no keyboard or joystick axes.</summary>
		public static float GetAxis(string axisName) { return 0; }

		/// <summary>Each finger's phase, from where it was the frame before; a lifted finger ends once.</summary>
		internal static void BeginFrame()
		{
			down = pressed;
			pressed = new HashSet<KeyCode>();
			var now = new List<Touch>();
			foreach (var f in fingers) {
				Vector2 before;
				TouchPhase phase = !last.TryGetValue(f.Key, out before) ? TouchPhase.Began : before == f.Value ? TouchPhase.Stationary : TouchPhase.Moved;
				now.Add(new Touch { fingerId = f.Key, position = f.Value, phase = phase });
			}
			foreach (var f in last.Where(f => !fingers.ContainsKey(f.Key)))
				now.Add(new Touch { fingerId = f.Key, position = f.Value, phase = TouchPhase.Ended });
			last = new Dictionary<int, Vector2>(fingers);
			touches = now.ToArray();
		}

		internal static void Clear()
		{
			pressed.Clear();
			down.Clear();
			fingers.Clear();
			last.Clear();
			touches = new Touch[0];
			acceleration = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, unlike Unity, which reports the size of the actual screen or
		/// window.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Application
	{
		/// <summary>
		/// Always true here, while Unity's is false in the editor outside Play mode; Quit below
		/// only raises EngineHost.quitRequested, where Unity's closes the player.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static void Quit() { EngineHost.quitRequested = true; }

		/// <summary>The scene is built at the end of this frame.</summary>
		public static void LoadLevel(int index) { LoadLevelAsync(index); }

		public static AsyncOperation LoadLevelAsync(int index)
		{
			World.pendingScene = index;
			return new AsyncOperation();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		/// <summary>
		/// Draws nothing here, unlike Unity, which shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) {}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) {}
		public static void DrawSphere(Vector3 center, float radius) {}
		public static void DrawWireSphere(Vector3 center, float radius) {}
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		/// <summary>
		/// Nothing reaches disk, so saved progress is lost at exit or at EngineHost.Reset, unlike
		/// Unity, which keeps preferences between runs.
		/// </summary>
		internal static Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static void SetFloat(string key, float value) { values[key] = value; }
	}

	public static class Resources
	{
		/// <summary>
		/// Unloads nothing and returns at once here; Unity's frees the assets that nothing
		/// references any more.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class LayerMask
	{
		internal static Dictionary<string, int> layers;

		static LayerMask() { Clear(); }

		internal static void Clear()
		{
			layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 } };
		}

		/// <summary>-1 for a name that no layer has.</summary>
		public static int NameToLayer(string layerName)
		{
			int layer;
			return layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}

	public class YieldInstruction {}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction {}

	public class AsyncOperation : YieldInstruction {}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal System.Collections.IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) {} }
	public class ExecuteInEditMode : Attribute {}
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) {} }
	public class ContextMenu : Attribute { public ContextMenu(string name) {} }
	public class HideInInspector : Attribute {}
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) {} }
}
