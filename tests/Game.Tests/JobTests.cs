using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game, run the way a player runs it.
/// </summary>
public class JobTests
{
	[Fact]
	public void StartUpOpensTheMainMenu()
	{
		Harness.Start();
		string tScreen = Harness.Screen();
		Assert.Contains("--- Game (Menu)", tScreen);
		Assert.Contains("Music: MenuMusic", tScreen);
		Assert.Contains("[MultiPlayerButton]", tScreen);
		Assert.Contains("OptionsPanel:", tScreen);
		Assert.Equal(1, GameData.numPlays);
	}
}
