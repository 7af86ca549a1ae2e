using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does (example/): a fresh world and save folder, the scenes registered,
/// the main menu loaded; then typed commands, the same as a player's.
/// </summary>
public static class Game
{
	/// <summary>A new launch: the game's static fields cleared, a new (or the given) save folder.</summary>
	public static void Start(string scene = Scenes.MainMenu, string savePath = null)
	{
		foreach (Type type in typeof(WallBreaker_LevelsManager).Assembly.GetTypes())
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!field.IsLiteral && !field.IsInitOnly && !type.ContainsGenericParameters)
				{
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				}
			}
		}
		EngineLoop.Reset(savePath ?? Path.Combine(Path.GetTempPath(), "wallgame-test-" + Guid.NewGuid().ToString("N")));
		EngineLoop.SetScreenSize(640, 960);
		EngineLoop.onLog = null;
		Scenes.Register();
		EngineLoop.LoadScene(scene);
		EngineLoop.Frame();
	}

	/// <summary>Runs one typed command of the start (the README lists them).</summary>
	public static void Do(string command)
	{
		Program.Run(command.Split(' '));
		EngineLoop.Frame();
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	public static void NoExceptions()
	{
		Assert.Empty(EngineLoop.exceptions);
	}
}
