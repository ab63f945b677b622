/*
 * Profile picker popup. It builds a grid with one panel per saved profile plus placeholder
 * new-profile panels, rebuilds it on each set and after a delete, and destroys it on disable.
 * Public handlers take a UIProfile for selecting or deleting; delete goes through a confirmation
 * popup that remembers its target. Selecting saves the current profile, switches to the chosen
 * one, reloads its save and goes to the world scene. Follow-up popups get their callbacks through
 * static Popup_Base fields, and the main-menu creating-profile flag is raised for creation and
 * lowered on the way out.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_Profiles : Popup
{
	[SerializeField]
	private GameObject m_profilesGrid;

	[SerializeField]
	private GameObject m_profileTemplate;

	[SerializeField]
	private GameObject m_newProfileTemplate;

	[SerializeField]
	private UIScrollBar m_scrollBar;

	[SerializeField]
	private UIScrollView m_scrollView;

	/// <summary>
	/// Tracks every instantiated panel, real or placeholder, so that DestroyProfilePanels can
	/// remove them all.
	/// </summary>
	private List<GameObject> m_createdProfiles;

	/// <summary>
	/// Set by DisplayDeleteWarning and read by DeleteProfile when the warning is confirmed.
	/// </summary>
	private UIProfile m_profileToDelete;

	/// <summary>
	/// Deactivation handler held back; only GoBackToMainMenu hands it to base.OnDeactive, and only
	/// when that field is still unset.
	/// </summary>
	public SSCallBackDelegate m_onDeactivate;

	public override void OnSet(object data)
	{
		base.OnSet(data);
		if (m_createdProfiles == null)
		{
			m_createdProfiles = new List<GameObject>();
		}
		if (m_onDeactivate == null)
		{
			m_onDeactivate = OnDeactive;
		}
		CreateProfilePanels();
		m_scrollBar.alpha = 0f;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		DestroyProfilePanels();
		m_scrollBar.alpha = 0f;
	}

	public void GoBackToMainMenu()
	{
		if (base.OnDeactive == null)
		{
			base.OnDeactive = m_onDeactivate;
		}
		// Cleared after the handoff, so the handler is installed once per OnSet.
		m_onDeactivate = null;
		UIScreen_MainMenu.SetIsCreatingProfile(isCreatingProfile: false);
		SGSceneManager.GetInstance().ClosePopup();
	}

	public void CreateNewProfile()
	{
		UIScreen_MainMenu.SetIsCreatingProfile(isCreatingProfile: true);
		// The profiles popup is closed before the creation popup opens; cancelling there reopens
		// it through BackToProfiles.
		SGSceneManager.GetInstance().ClosePopup();
		Popup_Base.OnClickPositive = OnNewProfileCreated;
		Popup_Base.OnClickNegative = BackToProfiles;
		GameSceneManager.GetInstance().ShowPopup("Popup_CreateNewProfile", null);
	}

	public void DisplayDeleteWarning(UIProfile profile)
	{
		m_profileToDelete = profile;
		Popup_Base.OnClickPositive = DeleteProfile;
		Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_DELETE_PROFILE_TITLE");
		Popup_Base.Message = SGLocalisation.GetLocalisedString("POPUP_DELETE_PROFILE_MESSAGE");
		GameSceneManager.GetInstance().ShowPopup("Popup_Simple", null);
	}

	public void BackToProfiles()
	{
		GameSceneManager.GetInstance().ShowPopup("Popup_Profiles", null);
	}

	public void SelectProfile(UIProfile uiProfile)
	{
		GameData instance = GameData.GetInstance();
		// The outgoing profile is saved before the switch, then the newly selected profile's save
		// is loaded.
		instance.SaveGame();
		instance.SelectProfile(uiProfile.GetProfileData());
		SGSceneManager.GetInstance().ClosePopup();
		GameData.GetInstance().LoadGameSave();
		PlayGame();
	}

	private void OnNewProfileCreated()
	{
		UIScreen_MainMenu.SetIsCreatingProfile(isCreatingProfile: false);
		PlayGame();
	}

	private void PlayGame()
	{
		GameSceneManager instance = GameSceneManager.GetInstance();
		instance.HideMenu();
		instance.ClosePopup();
		instance.GoToWorldScene();
	}

	private void DeleteProfile()
	{
		GameData.GetInstance().DeleteProfile(m_profileToDelete.GetProfileData());
		// Rebuilds the grid so the deleted profile's panel disappears and the placeholder count is
		// recomputed.
		CreateProfilePanels();
	}

	private void CreateProfilePanels()
	{
		UIGrid component = m_profilesGrid.GetComponent<UIGrid>();
		DestroyProfilePanels();
		GameData instance = GameData.GetInstance();
		m_scrollView.ResetPosition();
		for (int i = 0; i < instance.GetProfilesCount(); i++)
		{
			CreateProfilePanel(m_profileTemplate, i);
		}
		// The placeholder count fills the grid to at least three slots: 0 profiles give 3, 1 gives
		// 2, 2 gives 1, and 3 or more give 0. This holds because each CreateProfilePanel call adds
		// exactly one entry and the list was cleared first.
		int num = 0;
		if (m_createdProfiles.Count == 0)
		{
			num = 3;
		}
		else if (m_createdProfiles.Count == 1)
		{
			num = 2;
		}
		else if (m_createdProfiles.Count > 1 && instance.GetProfilesCount() < 3)
		{
			num = 1;
		}
		for (int j = 0; j < num; j++)
		{
			CreateProfilePanel(m_newProfileTemplate);
		}
		// The layout is repositioned after all panels exist, then the scroll view is reset again
		// for the new content.
		component.Reposition();
		m_scrollView.ResetPosition();
	}

	/// <summary>
	/// Placeholders pass the default index -1; profile data is looked up only when the instance has
	/// a UIProfile component.
	/// </summary>
	private void CreateProfilePanel(GameObject template, int profileDataIndex = -1)
	{
		GameData instance = GameData.GetInstance();
		GameObject gameObject = Object.Instantiate(template);
		gameObject.transform.SetParent(m_profilesGrid.transform);
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.one;
		gameObject.gameObject.SetActive(value: true);
		UIProfile component = gameObject.GetComponent<UIProfile>();
		if (component != null)
		{
			GameDataProfile profile = instance.GetProfile(profileDataIndex);
			component.SetUp(profile);
			// The active profile's panel hides its delete button, so the profile in use cannot be
			// deleted from this grid.
			if (instance.GetCurrentProfile().SaveFileName == profile.SaveFileName)
			{
				component.ShowDeleteButton(show: false);
			}
		}
		m_createdProfiles.Add(gameObject.gameObject);
	}

	private void DestroyProfilePanels()
	{
		if (m_createdProfiles != null)
		{
			for (int i = 0; i < m_createdProfiles.Count; i++)
			{
				Object.Destroy(m_createdProfiles[i]);
				m_createdProfiles[i] = null;
			}
			m_createdProfiles.Clear();
		}
	}
}
