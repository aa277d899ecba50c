using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program anew, as the README's start command does, and drives it with the
/// example's own commands; a script exception or a failed command fails the test.
/// </summary>
public abstract class GameTest
{
	readonly StringWriter output = new StringWriter();

	protected void Start(VehicleManager.VehicleTypes type = VehicleManager.VehicleTypes.cars)
	{
		Console.SetOut(output);
		Program.Start(type);
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	protected string Run(params string[] lines)
	{
		int from = output.GetStringBuilder().Length;
		foreach(string line in lines)
			Program.Run(line);
		string printed = output.ToString().Substring(from);
		Assert.DoesNotContain("exception:", printed);
		Assert.DoesNotContain("error:", printed);
		Assert.DoesNotContain("not found:", printed);
		return printed;
	}

	protected static GameManager Game { get { return GameManager.instance; } }
	protected static GameObject Find(string name) { return Scene.Find(name); }
	protected static bool Shown(string name) { return Scene.Find(name).activeInHierarchy; }
	protected static T Get<T>(string name) where T : Component { return Scene.Find(name).GetComponent<T>(); }

	protected static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
	}
}
