using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the game's jobs rest on, each through the game's own code as the Player runs it.
/// </summary>
public class RuleTests
{
	static KartController Player()
	{
		return TrackData.kartList.First(k => !k.controller.isAIController).controller;
	}

	static List<KartController> Rivals()
	{
		return TrackData.kartList.Where(k => k.controller.isAIController).Select(k => k.controller).ToList();
	}

	/// <summary>
	/// Puts the karts on the ring at that fraction of the lap, side by side and standing, and runs
	/// one frame so their controllers read where they are.
	/// </summary>
	static void Teleport(float aProgression, params KartController[] aKarts)
	{
		Vector3 tPoint = TrackData.trackPath.InterpCurve3D(0, aProgression, true) + TrackData.trackPath.transform.position;
		Vector3 tOut = new Vector3(tPoint.x, 0f, tPoint.z).normalized;
		for (int i = 0; i < aKarts.Length; i++)
		{
			aKarts[i].transform.position = tPoint + tOut * (6f * i - 3f);
			aKarts[i].rigidbody.velocity = Vector3.zero;
			aKarts[i].GetComponent<KartScript>().currentSpeed = 0f;
		}
		Engine.Frame();
	}

	static int Count(string aText) { return Engine.log.Count(l => l.Contains(aText)); }

	/// <summary>
	/// The engine logs what a script throws and goes on; a rule that holds must not have thrown.
	/// </summary>
	static void NothingThrown()
	{
		Assert.DoesNotContain(Engine.log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void KartsRankByLapsAndProgressionWithTheHalfwayRuleAndTies()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		KartController tCat = Player();
		List<KartController> tAI = Rivals();
		// Over the line from the grid: a lap, and not yet halfway round the next.
		Teleport(0.003f, tCat);
		Assert.Equal(1, tCat.laps);

		float[] tProgress = { 0.3f, 0.9f, 0.2f, 0.1f, 0.6f, 0.6f, 0.05f };
		int[] tLaps = { 2, 1, 1, 0, 0, 0, 0 };
		for (int i = 0; i < tAI.Count; i++)
		{
			// Halfway round, as at the green light.
			tAI[i].ResetRaceData();
			tAI[i].trackProgression = tProgress[i];
			tAI[i].laps = tLaps[i];
		}
		// Lap 1 at 0.5 before halfway reads 1.0, behind lap 1 at 0.2 (1.2).
		tCat.trackProgression = 0.5f;

		Scripts.levelScript.UpdateKartPositionOrder();

		// 2.3, 1.9, 1.2, 1.0 (halfway rule), 0.6 tie (the later kart first), 0.1, 0.05
		KartController[] tExpected = { tAI[0], tAI[1], tAI[2], tCat, tAI[5], tAI[4], tAI[3], tAI[6] };
		Assert.Equal(tExpected, GameData.kartPosition.ToArray());
		Assert.Equal(4, Scripts.levelScript.FindPositionOfKartController(tCat));

		// Under 0.5 the reading counts even before halfway.
		tCat.trackProgression = 0.45f;
		Scripts.levelScript.UpdateKartPositionOrder();
		Assert.Equal(3, Scripts.levelScript.FindPositionOfKartController(tCat));
		NothingThrown();
	}

	[Fact]
	public void LapsCountOnlyAfterHalfwayAndTiedFinishTimesAreMovedUp()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		KartController tA = Rivals()[0];
		KartController tB = Rivals()[1];
		foreach (KartController tKart in new[] { tA, tB })
		{
			tKart.ResetRaceData();
			tKart.laps = GameData.raceLaps - 1;
		}

		Teleport(0.003f, tA, tB);
		Assert.Equal(GameData.raceLaps, tA.laps);
		Assert.False(tA.isFinished);

		// Back over the line without going halfway round: no lap.
		Teleport(0.3f, tA, tB);
		Teleport(0.003f, tA, tB);
		Assert.Equal(GameData.raceLaps, tA.laps);

		// Halfway, then over the line in the same frame with the same race time.
		Teleport(0.503f, tA, tB);
		foreach (KartController tKart in new[] { tA, tB })
		{
			tKart.raceTime = 50f;
			tKart.lapTime = 0f;
		}
		Teleport(0.003f, tA, tB);

		Assert.Equal(GameData.raceLaps + 1, tA.laps);
		Assert.True(tA.isFinished && tB.isFinished);
		Assert.Equal(2, GameData.finishList.Count);
		Assert.Same(tA, GameData.finishList[tA.raceTime]);
		Assert.Same(tB, GameData.finishList[tB.raceTime]);
		Assert.Equal(50.02f, Mathf.Min(tA.raceTime, tB.raceTime), 3);
		Assert.Equal(0.01f, Mathf.Abs(tA.raceTime - tB.raceTime), 3);
		NothingThrown();
	}

	[Fact]
	public void ATimeUnderTheTimeToBeatIsTheRecordAndOnlyABetterPlaceIsKept()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		Assert.Equal(180f, GameData.timeToBeat);

		// Slower than the time to beat, fifth.
		GameData.playerData[0].playerControllerRaceTime = 200f;
		GameData.playerData[0].playerControllerRacePosition = 5;
		Scripts.levelScript.FailRace(0);
		Assert.Equal(180f, GameData.trackRecords["WesternTrack1"].f);
		Assert.Empty(GameData.setTrackRecords);
		Assert.Equal(5, GameData.trackFinishPositions["WesternTrack1"].i);

		GameData.playerData[0].playerControllerRaceTime = 40f;
		GameData.playerData[0].playerControllerRacePosition = 2;
		Scripts.levelScript.FinishRace(0);
		Assert.Equal(40f, GameData.trackRecords["WesternTrack1"].f);
		Assert.Equal(new[] { "WesternTrack1" }, GameData.setTrackRecords);
		Assert.Equal(2, GameData.trackFinishPositions["WesternTrack1"].i);

		// Faster again but sixth: the record moves, the best place and the record list stay.
		GameData.playerData[0].playerControllerRaceTime = 30f;
		GameData.playerData[0].playerControllerRacePosition = 6;
		Scripts.levelScript.FailRace(0);
		Assert.Equal(30f, GameData.trackRecords["WesternTrack1"].f);
		Assert.Equal(new[] { "WesternTrack1" }, GameData.setTrackRecords);
		Assert.Equal(2, GameData.trackFinishPositions["WesternTrack1"].i);
		NothingThrown();
	}

	[Fact]
	public void RacersUnlockByStarsOnAnyResultAndTracksOnlyOnVictory()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack2", "Cat");
		GameData.stars = 10;

		Scripts.levelScript.UnlockCharactersAndTracks("WesternTrack2", "Defeat");
		// Croc needs 5 stars, Dog 10 (reached), Guinea Pig 15.
		Assert.Equal(new[] { "Rhino", "Flamingo", "Cat", "Croc", "Dog" }, GameData.unlockedCharacters);
		Assert.Equal(new[] { "WesternTrack1", "WesternTrack2" }, GameData.unlockedTracks);
		Assert.Equal(new[] { "WesternTrack2" }, GameData.WonTracks);

		Scripts.levelScript.UnlockCharactersAndTracks("WesternTrack2", "Victory");
		Scripts.levelScript.UnlockCharactersAndTracks("WesternTrack2", "Victory");
		Assert.Equal(new[] { "WesternTrack1", "WesternTrack2", "WesternTrack3" }, GameData.unlockedTracks);
		Assert.Equal(5, GameData.unlockedCharacters.Count);
		Assert.Equal(new[] { "WesternTrack2" }, GameData.WonTracks);
		NothingThrown();
	}

	[Fact]
	public void GameDataAndGlobalsCopyBothWaysWithoutDuplicates()
	{
		Harness.Start();
		GameData.stars = 21;
		GameData.difficulty = "Hard";
		GameData.unlockedCharacters.Add("Parrot");
		GameData.unlockedTracks.Add("CityTrack1");
		GameData.finishedFirstTracks.Add("WesternTrack1");
		GameData.setTrackRecords.Add("WesternTrack2");
		GameData.newTracks.Add("WesternTrack3");
		GameData.newCharacters.Add("Dog");
		GameData.WonTracks.Add("WesternTrack1");
		GameData.CopyFromGameDataToGlobals();
		GameData.CopyFromGameDataToGlobals();

		GameData.stars = 0;
		GameData.difficulty = "Easy";
		GameData.unlockedCharacters.Clear();
		GameData.WonTracks.Add("CityTrack3");
		GameData.CopyFromGlobalsToGameData();
		GameData.CopyFromGlobalsToGameData();

		Assert.Equal(21, GameData.stars);
		Assert.Equal("Hard", GameData.difficulty);
		Assert.Equal(new[] { "Rhino", "Flamingo", "Cat", "Parrot" }, GameData.unlockedCharacters);
		Assert.Equal(new[] { "WesternTrack1", "WesternTrack2", "CityTrack1" }, GameData.unlockedTracks);
		Assert.Equal(new[] { "WesternTrack1" }, GameData.finishedFirstTracks);
		Assert.Equal(new[] { "WesternTrack2" }, GameData.setTrackRecords);
		Assert.Equal(new[] { "WesternTrack3" }, GameData.newTracks);
		Assert.Equal(new[] { "Dog" }, GameData.newCharacters);
		Assert.Equal(new[] { "WesternTrack1" }, GameData.WonTracks);
	}

	/// <summary>
	/// What crates give a kart in that place, the bag emptied before each; a Balloon comes with
	/// five uses, any other item with one.
	/// </summary>
	static HashSet<string> Crates(KartController aKart, int aPlace, int aCount)
	{
		HashSet<string> tGot = new HashSet<string>();
		for (int i = 0; i < aCount; i++)
		{
			aKart.items.Clear();
			aKart.itemsCount.Clear();
			aKart.racePosition = aPlace;
			aKart.hitPickupItem();
			Assert.Equal(aKart.items[0] == "Balloon" ? 5 : 1, aKart.itemsCount[0]);
			tGot.Add(aKart.items[0]);
		}
		return tGot;
	}

	[Fact]
	public void CratesDrawFromThePlayersOrTheRivalsTableAndTheBagHoldsThree()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		KartController tCat = Player();
		KartController tRival = Rivals()[0];

		// Fourth place: players draw Rocket, Hammer, Homing, Tornado; rivals Block, Rocket, Hammer, Homing.
		Assert.Equal(new[] { "Hammer", "Homing", "Rocket", "Tornado" }, Crates(tCat, 4, 40).OrderBy(s => s));
		Assert.Equal(new[] { "Block", "Hammer", "Homing", "Rocket" }, Crates(tRival, 4, 40).OrderBy(s => s));
		// A player kart that has finished draws from the rivals' table.
		tCat.isFinished = true;
		Assert.Equal(new[] { "Block", "Hammer", "Homing", "Rocket" }, Crates(tCat, 4, 40).OrderBy(s => s));
		tCat.isFinished = false;

		// First place: Balloon, Block or Rocket; a fourth crate in a row gives nothing.
		Assert.Equal(new[] { "Balloon", "Block", "Rocket" }, Crates(tCat, 1, 40).OrderBy(s => s));
		// The last draw is in the bag; two more fill it.
		for (int i = 0; i < 2; i++) { tCat.hitPickupItem(); }
		string[] tBag = tCat.items.ToArray();
		tCat.hitPickupItem();
		Assert.Equal(3, tBag.Length);
		Assert.Equal(tBag, tCat.items);
		Assert.Equal(3, tCat.itemsCount.Count);
		NothingThrown();
	}

	[Fact]
	public void EachPressOfTheItemButtonUsesOneItemFromTheFront()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		KartController tCat = Player();
		tCat.items.AddRange(new[] { "Balloon", "Block" });
		tCat.itemsCount.AddRange(new[] { 2, 1 });
		Harness.Do("wait 0.1", "press SecondaryFireButton");
		Assert.Equal(new[] { 1, 1 }, tCat.itemsCount);

		// Held: still one.
		Harness.Do("wait 1");
		Assert.Equal(new[] { 1, 1 }, tCat.itemsCount);

		Harness.Do("release SecondaryFireButton", "press SecondaryFireButton");
		Assert.Equal(new[] { "Block" }, tCat.items);
		Assert.Equal(new[] { 1 }, tCat.itemsCount);

		Harness.Do("release SecondaryFireButton", "press SecondaryFireButton");
		Assert.Empty(tCat.items);
		Assert.Empty(tCat.itemsCount);
		NothingThrown();
	}

	/// <summary>
	/// A rival with one rocket and two karts straight ahead fires one rocket and uses the item up; a
	/// rocket that explodes on a kart takes its trail with it.
	/// </summary>
	[Fact]
	public void ARivalFiresOneRocketAnItemAndAHitTakesTheTrail()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		List<KartController> tRivals = Rivals();
		Teleport(0.3f, tRivals[0]);
		tRivals[0].transform.LookAt(TrackData.trackPath.InterpCurve3D(0, 0.32f, true) + TrackData.trackPath.transform.position);
		for (int i = 1; i <= 2; i++)
		{
			tRivals[i].transform.position = tRivals[0].transform.position + tRivals[0].transform.forward * 10f * i;
			tRivals[i].transform.rotation = tRivals[0].transform.rotation;
			tRivals[i].rigidbody.velocity = Vector3.zero;
			tRivals[i].GetComponent<KartScript>().currentSpeed = 0f;
			tRivals[i].trackProgression = 0.3f + 0.02f * i;
			tRivals[i].laps = tRivals[0].laps;
		}
		tRivals[0].items.Add("Rocket");
		tRivals[0].itemsCount.Add(1);
		int tRockets = ItemManager.itemRocketCount;
		Engine.Frame();
		Assert.Equal(tRockets + 1, ItemManager.itemRocketCount);
		Assert.Empty(tRivals[0].items);

		Harness.Do("wait 5.1");
		ItemManager.spawnItemRocket(tRivals[1].transform.position, tRivals[1].transform.forward, "Cat");
		Harness.Do("wait 0.1");
		Assert.Null(GameObject.Find("ItemRocket" + ItemManager.itemRocketCount));
		Assert.NotNull(GameObject.Find("RocketTrail_PS(Clone)"));
		Harness.Do("wait 2");
		Assert.Null(GameObject.Find("RocketTrail_PS(Clone)"));
		NothingThrown();
	}

	[Fact]
	public void NamesAreCutFromButtonNamesAndASecondPickOfRhinoOrPigSwaps()
	{
		Harness.Start();
		Harness.Do("click MultiPlayerButton");
		Scripts.interfaceScript.OnButton("WesternTrack2Button");
		Assert.Equal("WesternTrack2", Data.track);
		Assert.Equal(GameData.trackRecords["WesternTrack2"].f, GameData.timeToBeat);

		InterfaceScript tInterface = Scripts.interfaceScript;
		foreach (string[] tPick in new[] { new[] { "Rhino", "Pig" }, new[] { "Pig", "Rhino" }, new[] { "GuineaPig", "GuineaPig" } })
		{
			tInterface.playerOneSelectedKart = false;
			GameObject tButton = GameObject.Find("Kart" + tPick[0] + "Button");
			tInterface.OnButton(tButton);
			tInterface.OnButton(tButton);
			Assert.Equal(tPick[0], Data.kartPlayerOne);
			Assert.Equal(tPick[1], Data.kartPlayerTwo);
		}
	}

	[Theory]
	[InlineData(62.537f, "1:02.53")]
	[InlineData(0f, "0:00.00")]
	[InlineData(59.999f, "0:59.99")]
	[InlineData(600f, "10:00.00")]
	public void TimesReadMinutesSecondsAndHundredths(float aTime, string aText)
	{
		Harness.Start();
		Assert.Equal(aText, GenericFunctionsScript.ConvertTimeToStringMSS(aTime));
	}

	[Fact]
	public void MedalsAreAwardedOnceAndTotalsReplaceWhileIncrementsAdd()
	{
		Harness.Start();
		int[] tTotals = { 3, 7, 8, 10 };
		for (int tMedal = 1; tMedal <= 10; tMedal++)
		{
			Scripts.medalsManager.UpdateMedal(tMedal, 1);
			Scripts.medalsManager.UpdateMedal(tMedal, 1);
			Assert.Equal(tTotals.Contains(tMedal) ? 1 : 2, GameData.medalProgression[tMedal.ToString()].i);
		}
		// Medals 1 and 2 need one: each is awarded at the first call and never again.
		Assert.Equal(1, Count("Medal 1 awarded"));
		Assert.Equal(1, Count("DisplayTrophy called with medalnumber: 1"));
		Assert.Equal(1, Count("Medal 2 awarded"));

		Scripts.medalsManager.UpdateMedal(7, 9);
		Scripts.medalsManager.UpdateMedal(7, 9);
		Assert.Equal(1, Count("Medal 7 awarded"));
		Assert.Equal(3, Count(" awarded"));
	}

	[Fact]
	public void WhatOneRunSavesComesBackOnTheNext()
	{
		Harness.Start();
		GameData.stars = 17;
		GameData.unlockedCharacters.Add("Croc");
		GameData.unlockedTracks.Add("WesternTrack3");
		GameData.setTrackRecords.Add("WesternTrack1");
		GameData.WonTracks.Add("WesternTrack1");
		GameData.trackRecords["WesternTrack1"].f = 42.5f;
		GameData.trackFinishPositions["WesternTrack1"].i = 2;
		Scripts.medalsManager.UpdateMedal(1, 1);
		Data.muteAllSound = true;
		Data.highDetails = false;
		UserData.Save();

		Harness.Start(aKeepSave: true);
		Assert.Equal(17, GameData.stars);
		Assert.Equal(new[] { "Rhino", "Flamingo", "Cat", "Croc" }, GameData.unlockedCharacters);
		Assert.Equal(new[] { "WesternTrack1", "WesternTrack2", "WesternTrack3" }, GameData.unlockedTracks);
		Assert.Equal(new[] { "WesternTrack1" }, GameData.setTrackRecords);
		Assert.Equal(new[] { "WesternTrack1" }, GameData.WonTracks);
		Assert.Equal(42.5f, GameData.trackRecords["WesternTrack1"].f);
		Assert.Equal(2, GameData.trackFinishPositions["WesternTrack1"].i);
		Assert.True(GameData.medalProgression["1"].b);
		Assert.True(Data.muteAllSound);
		Assert.False(Data.highDetails);
		Assert.Equal(2, GameData.numPlays);

		Harness.Start();
		Assert.Equal(0, GameData.stars);
		Assert.Equal(new[] { "Rhino", "Flamingo", "Cat" }, GameData.unlockedCharacters);
		Assert.Equal(new[] { "WesternTrack1", "WesternTrack2" }, GameData.unlockedTracks);
		Assert.Empty(GameData.WonTracks);
		Assert.Equal(180f, GameData.trackRecords["WesternTrack1"].f);
		Assert.Equal(9, GameData.trackFinishPositions["WesternTrack1"].i);
		Assert.False(GameData.medalProgression["1"].b);
		Assert.False(Data.muteAllSound);
		Assert.True(Data.highDetails);
		Assert.Equal(1, GameData.numPlays);
		NothingThrown();
	}

	static int Fades()
	{
		int tCount = 0;
		foreach (Transform tChild in Scripts.interfaceScript.fadePanel.transform)
		{
			if (tChild.name == "Fade(Clone)") { tCount++; }
		}
		return tCount;
	}

	[Fact]
	public void AFadeReplacesTheLastAndRunsItsActionUnlessReplacedFirst()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		GenericFunctionsScript.Fade("FromZeroToBlackQuitGame");
		GenericFunctionsScript.Fade("FromBlackToZero");
		Assert.Equal(1, Fades());
		Harness.Do("wait 1");
		Assert.Equal("Level", Data.scene);
		Assert.NotNull(Scripts.levelScript);

		GenericFunctionsScript.Fade("FromZeroToBlackQuitGame");
		Harness.Do("wait 1");
		Assert.Equal("Menu", Data.scene);
		Assert.Null(Scripts.levelScript);
		Assert.Contains("MenuPanel: ", Harness.Screen());
		NothingThrown();
	}

	[Theory]
	[InlineData(639, 0.25f)]
	[InlineData(640, 0.35f)]
	[InlineData(1920, 0.75f)]
	[InlineData(2049, 1f)]
	public void PanelsScaleByScreenWidthBand(int aWidth, float aScale)
	{
		Harness.Start();
		InterfaceScript tInterface = Scripts.interfaceScript;
		try
		{
			Screen.SetResolution(aWidth, 720, false);
			Engine.Frame();
			foreach (GameObject tPanel in new[] { tInterface.menuPanel, tInterface.optionsPanel, tInterface.tracksPanel, tInterface.interfacePanel, tInterface.fadePanel })
			{
				Assert.Equal(new Vector3(aScale, aScale, aScale), tPanel.transform.localScale);
			}
		}
		finally
		{
			Screen.SetResolution(1280, 720, false);
		}
	}

	[Fact]
	public void WaypointsAreLaidAlongThePathWithTheirWidthsToTheWalls()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		float tLength = TrackData.trackPath.GetCurveLength(0);
		// The ring of 64 knots at radius 80.
		Assert.Equal(64f * 160f * Mathf.Sin(Mathf.PI / 64f), tLength, 2);
		Assert.Equal(tLength, TrackData.trackLength);
		Assert.Equal((int)(tLength / TrackData.trackStep), TrackData.trackWaypoints.Count);
		for (int i = 0; i < TrackData.trackWaypoints.Count; i++)
		{
			TrackData.Waypoint tWaypoint = TrackData.trackWaypoints[i];
			Assert.Equal((i + 1) * TrackData.trackStep / tLength, tWaypoint.alpha, 5);
			// The walls' faces are at radius 70.5 and 89.5: about 9.5 each side, 19 across.
			Assert.InRange(tWaypoint.leftWidth, 9f, 10.5f);
			Assert.InRange(tWaypoint.rightWidth, 9f, 10.5f);
			Assert.InRange(tWaypoint.leftWidth + tWaypoint.rightWidth, 18.5f, 19.5f);
		}
		Assert.Equal(TrackData.trackWaypoints[0].alpha, TrackData.trackFirstWaypointAlpha);
		Assert.Equal(TrackData.trackWaypoints.Last().alpha, TrackData.trackLastWaypointAlpha);
		NothingThrown();
	}

	/// <summary>
	/// The SelriVo portal, played by a listener on this machine that the https_proxy setting points
	/// the game's requests at: the medal goes over HTTPS, so the listener sees only the tunnel asked
	/// for, never the key or token; a refused medal is sent three times in all, then no more.
	/// </summary>
	[Fact]
	public void AMedalThePortalRefusesIsSentThreeTimes()
	{
		System.Net.Sockets.TcpListener tListener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		tListener.Start();
		List<string> tRequests = new List<string>();
		System.Threading.Tasks.Task.Run(() =>
		{
			while (true)
			{
				using (System.Net.Sockets.TcpClient tClient = tListener.AcceptTcpClient())
				using (System.IO.StreamReader tReader = new System.IO.StreamReader(tClient.GetStream()))
				{
					string tLine = tReader.ReadLine();
					while (!string.IsNullOrEmpty(tReader.ReadLine())) { }
					lock (tRequests) { tRequests.Add(tLine); }
					byte[] tAnswer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
					tClient.GetStream().Write(tAnswer, 0, tAnswer.Length);
				}
			}
		});
		System.Environment.SetEnvironmentVariable("https_proxy", "http://127.0.0.1:" + ((System.Net.IPEndPoint)tListener.LocalEndpoint).Port);

		Harness.Start(false, "SelriVo");
		Harness.Do("message SelriVoHandler WebCall_user_id 42", "message SelriVoHandler WebCall_user_token abc");
		Scripts.medalsManager.UpdateMedal(2, 1);
		// Until the third answer is in, and a while after, in real time.
		for (int i = 0, tAfter = 0; i < 500 && tAfter < 30; i++)
		{
			System.Threading.Thread.Sleep(10);
			Engine.Frame();
			if (tRequests.Count >= 3) { tAfter++; }
		}
		lock (tRequests)
		{
			Assert.Equal(3, tRequests.Count);
			Assert.All(tRequests, r => Assert.StartsWith("CONNECT api.selrivo.com:443 ", r));
		}
		tListener.Stop();
	}
}
