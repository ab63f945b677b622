using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's scene manager: screens, popups, dialogs (story popups, closed apart from the others), the main
/// menu slot and the loading screen, all by scene name over the SS Scene Manager stack.
/// </summary>
public class SGSceneManager : SSSceneManager
{
	[SerializeField]
	private string m_loadingScreenScene = "UIScreen_Loading";

	/// <summary>Shown popups that were opened as dialogs.</summary>
	private HashSet<SSController> m_dialogs = new HashSet<SSController>();

	public static SGSceneManager GetInstance()
	{
		return SSSceneManager.m_Instance as SGSceneManager;
	}

	/// <summary>
	/// Shows the loading screen over everything; it runs the configured loads itself and asks for HideLoadingScreen.
	/// </summary>
	public void ShowLoadingScreen()
	{
		ShowLoading(m_loadingScreenScene);
	}

	public void HideLoadingScreen()
	{
		HideLoading();
	}

	public bool IsLoadingScreenActive()
	{
		return m_loading != null;
	}

	public void ShowPopup(string sceneName, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		m_dialogs.Remove(ShowPopUp(sceneName, data, onActive, onDeactive));
	}

	/// <summary>Closes the topmost popup (not a dialog); onClosed runs after its own deactivation callback.</summary>
	public void ClosePopup(SSCallBackDelegate onClosed = null)
	{
		ClosePopUp(GetTopPopup(false), onClosed);
	}

	public void ShowDialog(string sceneName, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		m_dialogs.Add(ShowPopUp(sceneName, data, onActive, onDeactive));
	}

	public void CloseDialog(SSCallBackDelegate onClosed = null)
	{
		ClosePopUp(GetTopPopup(true), onClosed);
	}

	/// <summary>Hides the popups and the current screen (with its added screens), then shows the scene.</summary>
	public void GoToScreen(string sceneName, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		ShowScreen(sceneName, data, onActive, onDeactive, true);
	}

	public void GoBackToPreviousScreen(object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		GoBack(data, onActive, onDeactive);
	}

	/// <summary>True for a shown screen, an added screen or the shown menu.</summary>
	public bool IsScreenActive(string sceneName)
	{
		return Contains(m_screens, sceneName) || (m_menu != null && m_menu.name == sceneName);
	}

	/// <summary>True for a shown popup or dialog of that name.</summary>
	public bool IsPopUpActive(string sceneName)
	{
		return Contains(m_popups, sceneName);
	}

	/// <summary>True when a popup is shown; dialogs do not count.</summary>
	public bool IsAnyPopUpActive()
	{
		return GetTopPopup(false) != null;
	}

	public bool IsMainMenuActive()
	{
		return m_menu != null;
	}

	private SSController GetTopPopup(bool isDialog)
	{
		for (int i = m_popups.Count - 1; i >= 0; --i)
		{
			if (m_popups[i] != null && m_dialogs.Contains(m_popups[i]) == isDialog)
			{
				return m_popups[i];
			}
		}
		return null;
	}
}
