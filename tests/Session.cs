using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game on a fresh engine and its own prefs file, driven by the player's commands.
/// Disposing it fails the test if a script threw.
/// </summary>
sealed class Session : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly Player player;
	public readonly string Prefs;
	bool ownsPrefs = true, disposed;

	public Session(string prefs = null)
	{
		Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		player = new Player(output);
		player.Start(Prefs);
	}

	/// <summary>Runs the commands and returns what the game printed meanwhile.</summary>
	public string Run(params string[] commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string command in commands) player.Execute(command);
		return output.ToString().Substring(from);
	}

	public string Output { get { return output.ToString(); } }
	public GameObjectHelper Helper { get { return GameObjectHelper.Instance; } }
	public GameData.GameDataModel Data { get { return GameData.Instance.data; } }
	public GameStageController Stage { get { return GameStageController.Instance; } }
	public GameObject Find(string path) { return Player.Find(path); }
	public string Text(string path) { return Find(path).GetComponent<UILabel>().text; }

	/// <summary>Title, main menu, set selection.</summary>
	public Session ToSets()
	{
		Run("wait 1", "click start", "wait 1.5", "click play", "wait 1.5");
		return this;
	}

	public Session Enter(int tile)
	{
		Run("click tile " + tile, "wait 3");
		return this;
	}

	/// <summary>The commands that draw the current stage's paths in the order its challenge lists them.</summary>
	public string[] Solution()
	{
		StageListController.StageDefinition stage = Stage.stageList.stageDefinition[Stage.stageNumber];
		string[] cells = stage.challenge.Split('#'), colors = stage.color.Split('#');
		List<string> commands = new List<string>();
		for (int i = 0; i < cells.Length; i++)
		{
			if (i > 0 && colors[i] != colors[i - 1]) commands.Add("release");
			commands.Add((i == 0 || colors[i] != colors[i - 1] ? "press piece " : "drag piece ") + cells[i]);
		}
		commands.Add("release");
		return commands.ToArray();
	}

	public string Solve() { return Run(Solution()); }

	/// <summary>Saves, quits and starts the game again on the same prefs.</summary>
	public Session Restart()
	{
		GameData.Instance.Save();
		ownsPrefs = false;
		Dispose();
		return new Session(Prefs);
	}

	/// <summary>A new game whose save already has these sets unlocked.</summary>
	public static Session WithSets(params int[] sets)
	{
		Session s = new Session();
		s.Data.UnlockedSet.AddRange(sets);
		return s.Restart();
	}

	public void Dispose()
	{
		if (disposed) return;
		disposed = true;
		player.Execute("quit");
		List<Exception> errors = new List<Exception>(Engine.Errors);
		Engine.Errors.Clear();
		if (ownsPrefs) File.Delete(Prefs);
		Assert.True(errors.Count == 0, "a script threw: " + (errors.Count > 0 ? errors[0].ToString() : ""));
	}
}
