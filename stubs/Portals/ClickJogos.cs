// Stand-in for the ClickJogos web portal's API, which is not rebuilt: setting it up only says so.
using UnityEngine;

public static class ClickJogos
{
	public static void Initialize()
	{
		Debug.Log("ClickJogos: portal set up");
	}
}
