using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs in a fresh working directory (so PlayerPrefs start empty), with the last test's
/// scene unloaded and what the game prints kept in output.
/// </summary>
public abstract class GameTest
{
	protected readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		Console.SetOut(output);
		Player.levels["Empty"] = () => { };
		Player.Start("Empty");
	}

	/// <summary>Starts the game with the host's start and waits for the menu.</summary>
	protected static void StartToMenu()
	{
		Program.Start();
		Run("wait 2.6");
	}

	protected static void StartRound(string level = "level1Pressed")
	{
		StartToMenu();
		Run("click " + level, "wait 1");
	}

	protected static string Run(params string[] commands) => commands.Select(Program.Execute).ToArray().Last();

	protected static bool Active(string name) => GameObject.Find(name) != null;

	protected static T Get<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();

	protected static string Text(string label) => Get<UILabel>(label).text;

	protected static TrafficMoverC[] DrivingCars() =>
		Player.scene.Select(o => o.GetComponent<TrafficMoverC>()).Where(c => c != null && Program.Driving(c)).ToArray();

	/// <summary>What the game printed since the last call.</summary>
	protected string Printed()
	{
		string printed = output.ToString();
		output.GetStringBuilder().Clear();
		return printed;
	}
}
