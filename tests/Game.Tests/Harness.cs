using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the Player does (its scene builders, its commands), with PlayerPrefs in a
/// temporary folder and the random numbers repeatable.
/// </summary>
public static class Harness
{
	static readonly string pBranding;
	static readonly bool pClickLinks;

	static Harness()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "GameTests" + Environment.ProcessId));
		Engine.echo = false;
		Scenes.Register();
		pBranding = Data.branding;
		pClickLinks = Data.clickLinks;
	}

	/// <summary>
	/// A new start of the game, up to the main menu; with aKeepSave the last run's save stays, and
	/// aBranding replaces the shipped branding.
	/// </summary>
	public static void Start(bool aKeepSave = false, string aBranding = null)
	{
		Engine.Reset();
		CameraManager.Reset();
		if (!aKeepSave)
		{
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}
		UnityEngine.Random.seed = 7;
		Data.scene = "Menu";
		Data.pause = false;
		Data.skipToTracks = false;
		Data.cheats = false;
		Data.splash = false;
		Data.branding = aBranding ?? pBranding;
		Data.clickLinks = pClickLinks;
		Engine.log.Clear();
		Application.LoadLevel("StartUp");
		Engine.Frame();
		Engine.Run(9f);
	}

	public static void Do(params string[] aCommands)
	{
		foreach (string tCommand in aCommands) { Program.Run(tCommand); }
	}

	/// <summary>
	/// Ends the race as won, with the cheat key Y.
	/// </summary>
	public static void WinByCheat()
	{
		Data.cheats = true;
		Do("key Y");
	}

	public static string Screen() { return Program.Show(); }

	/// <summary>
	/// A run of the Player itself as a phone ("--platform Android"), with its saved progress in
	/// aFolder; what it prints.
	/// </summary>
	public static string Phone(string aFolder, params string[] aCommands)
	{
		ProcessStartInfo tStart = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
		tStart.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		tStart.ArgumentList.Add("--platform");
		tStart.ArgumentList.Add("Android");
		tStart.Environment["UNITY_PERSISTENT_DATA_PATH"] = aFolder;
		using (Process tPlayer = Process.Start(tStart))
		{
			tPlayer.StandardInput.Write(string.Join("\n", aCommands) + "\nquit\n");
			tPlayer.StandardInput.Close();
			string tOutput = tPlayer.StandardOutput.ReadToEnd();
			tPlayer.WaitForExit();
			return tOutput;
		}
	}

	public static bool Logged(string aText) { return Engine.log.Exists(l => l.Contains(aText)); }

	/// <summary>
	/// From the menu through track and racer choice to the race, a second after the green light,
	/// when the HUD's buttons show.
	/// </summary>
	public static void ToRace(string aTrack, params string[] aRacers)
	{
		Do(aRacers.Length > 1 ? "click MultiPlayerButton" : "click PlayButton", "click " + aTrack + "Button");
		foreach (string tRacer in aRacers) { Do("click Kart" + tRacer + "Button"); }
		Do("wait 6", "click SkipButton", "wait 8.2");
	}
}
