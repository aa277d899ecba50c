// The start: does the engine's part for the game's scripts. It registers scene 0 (the loading
// screen), scene 1 (the game, Scene.Build) and scene 2 (a loading scene with Loader), loads scene 0
// and runs frames of 1/30 s as the commands on standard input say, until the input ends or the game
// quits. See README.md for the commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public const float FrameTime = 1f / 30f;
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	public static int Main(string[] args)
	{
		var type = VehicleManager.VehicleTypes.cars;
		if(args.Length > 0 && !(Enum.TryParse(args[0], out type) && Enum.IsDefined(typeof(VehicleManager.VehicleTypes), type)))
		{
			Console.WriteLine("usage: example [cars|boats|planes|choppers]");
			return 1;
		}
		Start(type);
		string line;
		while(!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
			Run(line);
		return 0;
	}

	/// <summary>
	/// Starts over from nothing, registers the scenes, loads scene 0 and runs frames until scene 1
	/// is loaded and the menu is open.
	/// </summary>
	public static void Start(VehicleManager.VehicleTypes type)
	{
		EngineHost.Reset();
		EngineHost.RegisterScene(0, () => {
			var go = new GameObject("Loading screen");
			go.AddComponent<LoadingScreen>().splash = go.AddComponent<GUITexture>();
		});
		EngineHost.RegisterScene(1, () => Scene.Build(type));
		EngineHost.RegisterScene(2, () => new GameObject("Loader").AddComponent<Loader>());
		Application.LoadLevel(0);
		for(int i = 0; i < 10 && GameObject.Find("GUI") == null; i++)
			Frame();
		Frame();
	}

	/// <summary>Runs one command line; every failure prints one line.</summary>
	public static void Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if(w.Length == 0)
			return;
		string rest = w.Length > 1 ? w[1].Trim() : "";
		try
		{
			switch(w[0])
			{
			case "frames":
				for(int i = 0, n = int.Parse(rest); i < n && !EngineHost.quitRequested; i++)
					Frame();
				break;
			case "load": Application.LoadLevel(int.Parse(rest)); break;
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest)); break;
			case "tap": Press(rest, true, true); break;
			case "hold": Press(rest, true, false); break;
			case "release": Press(rest, false, true); break;
			case "send":
				int s = rest.LastIndexOf(' ');
				GameObject target = s > 0 ? Active(rest.Substring(0, s)) : null;
				if(s <= 0)
					Console.WriteLine("usage: send NAME METHOD");
				else if(target != null)
					target.SendMessage(rest.Substring(s + 1));
				break;
			case "touch":
				float[] a = rest.Split(' ').Select(x => float.Parse(x, Inv)).ToArray();
				EngineHost.Touch((int)a[0], a[1], a[2]);
				break;
			case "lift": EngineHost.Lift(int.Parse(rest)); break;
			case "tilt": EngineHost.Tilt(new Vector3(float.Parse(rest, Inv), 0, 0)); break;
			case "show":
				if(rest == "")
					ShowAll();
				else
					ShowObject(rest);
				break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
			}
		}
		catch(Exception e)
		{
			Console.WriteLine("error: " + Describe(e));
		}
	}

	/// <summary>One frame; a script's exception is printed and the game goes on, as in Unity.</summary>
	static void Frame()
	{
		try
		{
			EngineHost.Frame(FrameTime);
		}
		catch(Exception e)
		{
			Console.WriteLine("exception: " + Describe(e));
		}
	}

	static string Describe(Exception e)
	{
		e = e.GetBaseException();
		return e.GetType().Name + ": " + e.Message + (e.TargetSite != null ? " (in " + e.TargetSite.DeclaringType.Name + "." + e.TargetSite.Name + ")" : "");
	}

	static GameObject Active(string name)
	{
		GameObject go = GameObject.Find(name);
		if(go == null)
			Console.WriteLine("not found: " + name);
		return go;
	}

	/// <summary>A finger on an NGUI button: it becomes UICamera.selectedObject and gets OnPress.</summary>
	static void Press(string name, bool down, bool up)
	{
		GameObject go = Active(name);
		if(go == null)
			return;
		UICamera.selectedObject = go;
		if(down)
			go.SendMessage("OnPress", true);
		if(up)
			go.SendMessage("OnPress", false);
	}

	static string V(Vector3 v)
	{
		return string.Format(Inv, "({0:0.00}, {1:0.00}, {2:0.00})", v.x, v.y, v.z);
	}

	static void ShowAll()
	{
		GameObject gui = GameObject.Find("GUI");
		if(gui != null)
			Console.WriteLine("panels: " + string.Join(", ", gui.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)));
		foreach(UILabel l in Object.FindObjectsOfType(typeof(UILabel)))
			if(l.enabled)
				Console.WriteLine("label " + l.name + ": " + l.text);
		GameManager gm = GameManager.instance;
		if(gm != null)
			Console.WriteLine(string.Format(Inv, "game: inGame={0} gameEnded={1} win={2} currentLevel={3} selectedCar={4} selectedMode={5} timeScale={6}",
				gm.inGame, gm.gameEnded, gm.win, gm.currentLevel, gm.selectedCar, gm.selectedMode, Time.timeScale));
		foreach(Rigidbody r in Object.FindObjectsOfType(typeof(Rigidbody)))
			Console.WriteLine("body " + r.name + ": position " + V(r.position) + " speed " + r.velocity.magnitude.ToString("0.00", Inv));
		if(Camera.main != null)
			Console.WriteLine("camera: " + V(Camera.main.transform.position));
	}

	static void ShowObject(string name)
	{
		GameObject go = Scene.Find(name);
		if(go == null)
		{
			Console.WriteLine("not found: " + name);
			return;
		}
		Console.WriteLine(go.name + ": active=" + go.activeSelf + " inHierarchy=" + go.activeInHierarchy + " position " + V(go.transform.position));
		Rigidbody rb = go.GetComponent<Rigidbody>();
		if(rb != null)
			Console.WriteLine("  speed " + rb.velocity.magnitude.ToString("0.00", Inv));
		foreach(UILabel l in go.GetComponentsInChildren<UILabel>(true))
			Console.WriteLine("  label " + l.name + ": \"" + l.text + "\" enabled=" + l.enabled + " active=" + l.gameObject.activeInHierarchy);
		foreach(UISprite s in go.GetComponentsInChildren<UISprite>(true))
			Console.WriteLine("  sprite " + s.name + ": " + s.spriteName + " enabled=" + s.enabled + " active=" + s.gameObject.activeInHierarchy + " fill=" + s.fillAmount.ToString("0.00", Inv));
	}
}
