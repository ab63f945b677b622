using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void LevelWonByShooting()
	{
		using (var game = new TestGame())
		{
			GameManager gm = TestLevel.Enter(game);
			game.Wait(6);
			foreach (var e in gm.GetEnemies()) { var p = Camera.main.WorldToScreenPoint(e.transform.position); RaycastHit h; bool hit = Physics.Raycast(Camera.main.ScreenPointToRay(p), out h, 1000, 1); Console.WriteLine("enemy " + e.transform.position + " scr " + p + " hit " + hit + " " + (hit ? h.transform.name + "/" + h.transform.root.name : "") + " running " + gm.IsGameRunning() + " ts " + Time.timeScale + " popup " + UIActions.GetInstance().IsAnyPopUpActive()); }
			TestLevel.KillAll(game);
			game.Wait(15);
			string screen = game.Screen();
			Console.WriteLine(screen);
			Assert.Equal(5, gm.GetNumberKilledEnemies());
			Assert.Contains("Popup_LevelResults", screen);
		}
	}
}
