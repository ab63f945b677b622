using System.IO;
using System.Linq;
using Xunit;

public class BootTests
{
	[Fact]
	public void LaunchShowsTheMainMenuOverTheWorldMap()
	{
		using (var game = new TestGame())
		{
			string[] scenes = game.Screen().Split('\n').Where(l => l.Length > 0 && l[0] != ' ').Select(l => l.Trim()).ToArray();
			Assert.Equal(new[] { "Scene_Forest", "UIScreen_MainMenu" }, scenes);
			Assert.True(GameData.GetInstance().IsFirstTimePlayer());
		}
	}

	[Fact]
	public void LoadingScreenShowsATipAndWaitsForATap()
	{
		using (var game = new TestGame())
		{
			GameData.GetInstance().CreateNewProfile("Bob");
			game.Run("press GameSceneManager.GoToWorldScene", "wait 3");
			Assert.Contains("UIScreen_Loading", game.Screen());
			Assert.Contains("m_continueLabel", game.Screen());
			game.Run("press UIScreen_Loading.OnClickScreen", "wait 1");
			Assert.DoesNotContain("UIScreen_Loading", game.Screen());
			Assert.Contains("Scene_Forest", game.Screen());
		}
	}

	[Fact]
	public void ASavedProfileIsReadBackByTheNextStart()
	{
		string dir;
		using (var game = new TestGame())
		{
			dir = game.DataDir;
			GameData.GetInstance().CreateNewProfile("Bob");
			GameData.GetInstance().GetPlayerData().AddCurrency(ECurrencyType.SoftCurrency, 123);
			GameData.GetInstance().SaveGame();
			Assert.True(File.Exists(Path.Combine(dir, "save_main.dat")));
		}
		using (var game = new TestGame(dir))
		{
			GameData data = GameData.GetInstance();
			Assert.False(data.IsFirstTimePlayer());
			Assert.Equal("Bob", data.GetCurrentProfile().PlayerName);
			Assert.Equal(123, data.GetPlayerData().GetCurrency(ECurrencyType.SoftCurrency));
		}
	}
}
