/*
 * Stands in for the Unity player so the game can be driven by text. Arguments set Engine's
 * resource folder and platform before any scene is built. The scene builders are then registered,
 * StartUp is loaded and one frame runs. After that, each line of a script file or of standard
 * input becomes a command for Run, until a quit command or the end of the input. Commands either
 * poke objects found by name or set input state, and most of them then advance a frame. Show
 * prints what is on screen, so a script can check the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The Player, the start: it plays Unity's part. It registers the scene builders, loads StartUp,
/// runs the frame loop and reads a player's commands, one a line, from a file named on the
/// command line or from standard input. "--data DIR" reads the Resources from another folder,
/// "--platform NAME" plays that platform (Android: a phone).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string tScript = null;
		// A flag takes the word after it. Any other word is taken as the script path, and a later
		// one replaces an earlier one.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length) { Engine.resourcesPath = args[++i]; }
			else if (args[i] == "--platform" && i + 1 < args.Length)
			{
				RuntimePlatform tPlatform;
				// Enum.TryParse is case-sensitive here, so the name must match a RuntimePlatform
				// member exactly, e.g. "Android". On a miss the platform stays as it was.
				if (Enum.TryParse(args[++i], out tPlatform)) { Engine.platform = tPlatform; }
				else { Console.WriteLine("Unknown platform " + args[i]); }
			}
			else { tScript = args[i]; }
		}
		Scenes.Register();
		Application.LoadLevel("StartUp");
		Engine.Frame();

		TextReader tInput = tScript != null ? new StreamReader(tScript) : Console.In;
		// Input from a file or a pipe is echoed with "> " so the output shows which command
		// produced it. Typed input is not echoed, because the terminal already shows it.
		bool tEcho = tScript != null || Console.IsInputRedirected;
		string tLine;
		while ((tLine = tInput.ReadLine()) != null)
		{
			tLine = tLine.Trim();
			// The line is trimmed first, so an indented "# note" is skipped as well.
			if (tLine.Length == 0 || tLine.StartsWith("#")) { continue; }
			if (tEcho) { Console.WriteLine("> " + tLine); }
			// Run returns false only for quit. The end of the input also ends the loop, and both
			// give exit code 0.
			if (!Run(tLine)) { break; }
		}
		return 0;
	}

	/// <summary>
	/// Carries out one command; false on quit.
	/// </summary>
	public static bool Run(string aLine)
	{
		// The line splits into at most four words, and the fourth keeps the rest of the line. For
		// example, "message Player Say hi there" gives message, Player, Say and "hi there". Main
		// passes only trimmed, non-empty lines, so tWords[0] exists.
		string[] tWords = aLine.Split(new char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		string tName = tWords.Length > 1 ? tWords[1] : string.Empty;
		switch (tWords[0])
		{
			case "click":
				// A click is only sent to a pressable object. It sends press down, press up and
				// then OnClick, all before a single frame.
				if (Pressable(tName))
				{
					Send(tName, "OnPress", true);
					Send(tName, "OnPress", false);
					Send(tName, "OnClick", null);
					Engine.Frame();
				}
				break;
			case "press":
				if (Pressable(tName))
				{
					Send(tName, "OnPress", true);
					Engine.Frame();
				}
				break;
			case "release":
				// Unlike click and press, release does not check Pressable. Send quietly skips a
				// missing object.
				Send(tName, "OnPress", false);
				Engine.Frame();
				break;
			case "key":
				// Key prints its message only for an unknown name. The repeated calls below are
				// therefore silent.
				if (Key(tName) != KeyCode.None)
				{
					// The key is down for one frame and up for the next. The hold and release-key
					// commands split these two steps across commands.
					Input.SetKey(Key(tName), true);
					Engine.Frame();
					Input.SetKey(Key(tName), false);
					Engine.Frame();
				}
				break;
			case "hold":
				if (Key(tName) != KeyCode.None)
				{
					Input.SetKey(Key(tName), true);
					Engine.Frame();
				}
				break;
			case "release-key":
				if (Key(tName) != KeyCode.None)
				{
					Input.SetKey(Key(tName), false);
					Engine.Frame();
				}
				break;
			case "axis":
				// No frame runs here, so the axis value first counts at the next command that
				// advances a frame. A missing or bad number sets 0.
				Input.SetAxis(tName, Number(tWords, 2));
				break;
			case "message":
				GameObject tObject = GameObject.Find(tName);
				if (tObject == null) { Console.WriteLine("No active object " + tName); }
				else
				{
					// The third word is the method and the rest of the line is its string
					// argument; a missing one becomes an empty string. Unlike Send, this call uses
					// SendMessage's default options, which require a receiver.
					tObject.SendMessage(tWords.Length > 2 ? tWords[2] : string.Empty, tWords.Length > 3 ? tWords[3] : string.Empty);
					Engine.Frame();
				}
				break;
			case "touch":
				// A finger on the on-screen stick reaches it only while the game shows it.
				GameObject tStick = GameObject.Find("Joystick");
				if (tStick == null) { Console.WriteLine("No active object Joystick"); }
				else { tStick.GetComponent<EasyJoystick>().JoystickTouch = new Vector2(Number(tWords, 1), Number(tWords, 2)); }
				break;
			case "background":
				Engine.ApplicationPause(true);
				break;
			case "foreground":
				Engine.ApplicationPause(false);
				Engine.Frame();
				break;
			case "wait":
				Engine.Run(Number(tWords, 1));
				break;
			case "show":
				Console.Write(Show());
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("Unknown command: " + aLine);
				break;
		}
		return true;
	}

	static float Number(string[] aWords, int anIndex)
	{
		float tValue = 0f;
		// The number is parsed with the invariant culture, so "0.5" always uses a point. If it is
		// missing or does not parse, a message is printed and 0 comes back.
		if (aWords.Length <= anIndex || !float.TryParse(aWords[anIndex], NumberStyles.Float, CultureInfo.InvariantCulture, out tValue)) { Console.WriteLine("Expected a number"); }
		return tValue;
	}

	static KeyCode Key(string aName)
	{
		KeyCode tKey = Input.KeyFromName(aName);
		if (tKey == KeyCode.None) { Console.WriteLine("Unknown key " + aName); }
		return tKey;
	}

	/// <summary>
	/// NGUI reaches only an active object whose collider is on.
	/// </summary>
	static bool Pressable(string aName)
	{
		GameObject tObject = GameObject.Find(aName);
		if (tObject == null)
		{
			Console.WriteLine("No active object " + aName);
			return false;
		}
		// An object with no collider, or with its collider turned off, is refused, and Show marks
		// such a button ": off".
		if (tObject.collider == null || !tObject.collider.enabled)
		{
			Console.WriteLine(aName + " takes no clicks");
			return false;
		}
		return true;
	}

	static void Send(string aName, string aMessage, object aValue)
	{
		GameObject tObject = GameObject.Find(aName);
		// DontRequireReceiver keeps SendMessage quiet when no script handles the message. A
		// missing object is skipped without a message.
		if (tObject != null) { tObject.SendMessage(aMessage, aValue, SendMessageOptions.DontRequireReceiver); }
	}

	/// <summary>
	/// The screen in words: the scene, the music, each active panel with its buttons ([Name], with
	/// its sprite when that differs, and ": off" when it takes no clicks), labels (Name="text") and sprites (Name:sprite), and in
	/// a race each kart.
	/// </summary>
	public static string Show()
	{
		StringBuilder tText = new StringBuilder();
		// This is the header line, e.g. "--- Game (…), 12.50 s, paused". The time is formatted in
		// the invariant culture.
		tText.AppendLine("--- " + Application.loadedLevelName + " (" + Data.scene + "), " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s" + (Data.pause ? ", paused" : string.Empty));
		GameObject tAudio = GameObject.Find("GameAudio");
		if (tAudio != null)
		{
			foreach (AudioSource tSource in tAudio.GetComponents<AudioSource>())
			{
				// Only a clip that loops and is playing counts as music, and "_Music" is taken off
				// its name, so "Menu_Music" prints as "Music: Menu".
				if (tSource.loop && tSource.isPlaying && tSource.clip != null) { tText.AppendLine("Music: " + tSource.clip.name.Replace("_Music", string.Empty) + (tSource.mute ? " (muted)" : string.Empty)); }
			}
		}
		foreach (string tRoot in new string[] { "Loader", "Interface" })
		{
			GameObject tObject = GameObject.Find(tRoot);
			if (tObject == null) { continue; }
			foreach (Transform tPanel in tObject.transform)
			{
				// Only the direct children of Loader and Interface that are active and carry a
				// UIPanel are listed. Their contents come from Describe.
				if (!tPanel.gameObject.activeInHierarchy || tPanel.GetComponent<UIPanel>() == null) { continue; }
				List<string> tItems = new List<string>();
				Describe(tPanel, tItems);
				tText.AppendLine(tPanel.name + ": " + string.Join(", ", tItems));
			}
		}
		if (Scripts.levelScript != null && Scripts.levelScript.levelLoaded && TrackData.kartList != null)
		{
			tText.AppendLine("Race: " + Data.track + ", " + Scripts.levelScript.levelState);
			// The ranked karts come first. A kart in kartList that is missing from the position
			// list is added after them, and one that is already there is not added again.
			List<KartController> tOrder = GameData.kartPosition.FindAll(k => k != null);
			foreach (KartScript tKart in TrackData.kartList)
			{
				if (!tOrder.Contains(tKart.controller)) { tOrder.Add(tKart.controller); }
			}
			foreach (KartController tKart in tOrder)
			{
				List<string> tItems = new List<string>();
				for (int i = 0; i < tKart.items.Count; i++) { tItems.Add(tKart.items[i] + " x" + tKart.itemsCount[i]); }
				// A line looks like " 1. Rhino       P1  lap 2/3  progress 0.45  speed  42  items
				// [X x1]". A playerID of 0 still prints as P1 because of Math.Max.
				tText.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0,2}. {1,-11} {2,-3} lap {3}/{4}  progress {5:0.00}  speed {6,3:0}  items [{7}]{8}",
					tKart.racePosition, tKart.controllerName, tKart.isAIController ? "AI" : "P" + Math.Max(1, tKart.playerID), tKart.laps, GameData.raceLaps,
					tKart.trackProgression, tKart.GetComponent<KartScript>().currentSpeed, string.Join(", ", tItems), tKart.isFinished ? "  finished " + GenericFunctionsScript.ConvertTimeToStringMSS(tKart.raceTime) : string.Empty));
			}
		}
		return tText.ToString();
	}

	static void Describe(Transform aTransform, List<string> anItems)
	{
		// The walk is depth-first, and an inactive child is skipped together with all of its
		// children. A button wins over a label or sprite on the same object, but the button's
		// children are still described.
		foreach (Transform tChild in aTransform)
		{
			GameObject tObject = tChild.gameObject;
			if (!tObject.activeInHierarchy) { continue; }
			UILabel tLabel = tObject.GetComponent<UILabel>();
			UISprite tSprite = tObject.GetComponent<UISprite>();
			if (tObject.GetComponent<UIButtonMessage>() != null)
			{
				// The sprite name is added only when it is not empty and differs from the object's
				// name. Button sets the sprite to the object's own name, so a fresh button prints
				// just [Name] until its sprite is changed.
				string tState = tSprite != null && tSprite.spriteName != tObject.name && tSprite.spriteName.Length > 0 ? ":" + tSprite.spriteName : string.Empty;
				anItems.Add("[" + tObject.name + tState + (tObject.collider != null && tObject.collider.enabled ? string.Empty : ": off") + "]");
			}
			else if (tLabel != null && tLabel.enabled && tLabel.text.Length > 0) { anItems.Add(tObject.name + "=\"" + tLabel.text + "\""); }
			else if (tSprite != null && tSprite.enabled && tSprite.spriteName.Length > 0) { anItems.Add(tObject.name + ":" + tSprite.spriteName); }
			Describe(tChild, anItems);
		}
	}
}
