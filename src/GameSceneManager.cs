/*
 * Drives scene changes through the loading screen: each public entry point configures
 * UIScreen_Loading, registers callbacks and then shows it. At startup LoadGame runs when loading
 * begins; it loads game data and cloud saves, preloads menus and popups, then loads the saved
 * current world, or the forest scene for a first-time player. World and gameplay transitions
 * register handlers that remove the main menu's inactive scenes and preload the popups those
 * scenes use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Custom Scene Manager
/// </summary>
public class GameSceneManager : SGSceneManager
{
	public void LoadMainMenu()
	{
		UIScreen_Loading.SetOnLoadingStarted( new EventDelegate(LoadGame) );
		UIScreen_Loading.SetShowTip( false );

		ShowLoadingScreen();
	}
	
	/// <summary>
	/// Loads the base gameplay scene together with the level's own scene and terrain scene, and
	/// passes the level definition to the loading screen.
	/// </summary>
	public void GoToGameplayScene(LevelDef levelDefinition, bool destroyInactiveScenes = true)
	{
		UIScreen_Loading.SetShowTip( true );
		UIScreen_Loading.SetClickToExit( true );
		UIScreen_Loading.LoadScene( new [] { "Gameplay_Base", levelDefinition.SceneID, levelDefinition.TerrainSceneID }, levelDefinition, null, null );
		if( destroyInactiveScenes )
			UIScreen_Loading.SetOnLoadingFinished( new EventDelegate( OnGameplayLoadingFinished ) );

		ShowLoadingScreen();
	}

	public void RestartGameplayScene(LevelDef levelDefinition)
	{
		// Passing false leaves OnGameplayLoadingFinished unregistered, so a restart neither
		// destroys nor preloads scenes.
		GoToGameplayScene( levelDefinition, destroyInactiveScenes: false );
	}

	public void GoToWorldScene()
	{
		UIScreen_Loading.SetShowTip( true );
		UIScreen_Loading.SetClickToExit( true );

		string worldID = GameData.GetInstance().LevelData.GetCurrentWorldID();
		UIScreen_Loading.LoadScene( worldID );
		UIScreen_Loading.SetOnLoadingFinished( new EventDelegate( OnWorldLoadingStarted ) );
		
		ShowLoadingScreen();
	}

	public void ShowRewardPopup(ECurrencyType currencyRewardType, int currencyReward, string title, Popup_Base.OnClick onClickPositive = null)
	{
		Popup_ReceiveReward.SetUp( currencyRewardType, currencyReward, title, onClickPositive );
		ShowPopup( "Popup_ReceiveReward" );
	}

	private void LoadGame()
	{
		StartCoroutine(LoadGameCoroutine());
	}

	private IEnumerator LoadGameCoroutine()
	{
		// Initialise the gameData
		GameData gameData = GameData.GetInstance();
		gameData.Initialise();

		// Load the assets
		gameData.LoadAssets();

		// Load persistent game data
		gameData.LoadMainGameData();

		// Load from cloud
		yield return StartCoroutine(gameData.LoadMainGameDataFromCloud());

		PreLoadScene( "UIScreen_ShopSkills" );
		PreLoadScene( "UIScreen_ShopWeapons" );
		PreLoadScene( "UIScreen_Achievements" );

		PreLoadScene( "Popup_Dialog" );
		PreLoadScene( "Popup_LevelPreview" );
		PreLoadScene( "Popup_Settings" );
		PreLoadScene( "Popup_Simple" );
		PreLoadScene( "Popup_Rewards" );
		PreLoadScene( "Popup_ReceiveReward" );

		// Registered before any world scene load starts, so the main menu opens once the loading
		// screen goes away.
		UIScreen_Loading.SetOnScreenDeactive( new EventDelegate(OnMainMenuFinishedLoading) );

		// Check if is player first time playing
		if (!gameData.IsFirstTimePlayer())
		{
			// Local saves are matched with the cloud before LoadGameSave reads them.
			yield return StartCoroutine(gameData.MatchSavesLocalWithCloud());
		
			// Load the gamesave data
			gameData.LoadGameSave();

			var eventParams = new Dictionary<string, object>();
			eventParams.Add("ProfilesCount", gameData.GetProfilesCount());
			Fabric.Answers.Answers.LogCustom("GameLoaded", eventParams);
			UIScreen_Loading.LoadScene( gameData.LevelData.GetCurrentWorldID() );
		}
		else
			// Load forest scene
			UIScreen_Loading.LoadScene( "Scene_Forest" );
	}

	private void OnWorldLoadingStarted()
	{
		DestroyInactiveScenes( "UIScreen_MainMenu" );

		PreLoadScene( "UIScreen_ShopSkills" );
		PreLoadScene( "UIScreen_ShopWeapons" );

		PreLoadScene( "Popup_Dialog" );
		PreLoadScene( "Popup_LevelPreview" );
		PreLoadScene( "Popup_Settings" );
		PreLoadScene( "Popup_Simple" );
		PreLoadScene( "Popup_Rewards" );
		PreLoadScene( "Popup_ReceiveReward" );
	}

	private void OnGameplayLoadingFinished()
	{
		DestroyInactiveScenes( "UIScreen_MainMenu" );
		
		PreLoadScene( "Popup_LevelResults" );
		PreLoadScene( "Popup_PauseMenu" );
		PreLoadScene( "Popup_Dialog" );
	}

	private void OnMainMenuFinishedLoading()
	{
		LoadMenu("UIScreen_MainMenu");
	}

	public static new GameSceneManager GetInstance()
	{
		// Because of the as cast, this returns null when the shared instance is not a
		// GameSceneManager.
		return SSSceneManager.m_Instance as GameSceneManager;
	}
}
