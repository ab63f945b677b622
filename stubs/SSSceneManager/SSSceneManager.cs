// Stand-in for SS Scene Manager's SSSceneManager: a working scene stack (screens, one menu slot, popups, a loading
// layer) over UnityEngine.Engine.LoadScene. Scenes stay loaded by name until destroyed; shows and hides happen at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SSSceneManager : MonoBehaviour
{
	protected static SSSceneManager m_Instance;

	private Dictionary<string, SSController> m_scenes = new Dictionary<string, SSController>();
	/// <summary>Shown screens: the current one first, then the ones added to it.</summary>
	protected List<SSController> m_screens = new List<SSController>();
	/// <summary>Shown popups, bottom to top.</summary>
	protected List<SSController> m_popups = new List<SSController>();
	/// <summary>The shown menu and the shown loading scene, or null.</summary>
	protected SSController m_menu;
	protected SSController m_loading;

	private string m_currentScreen;
	private List<string> m_history = new List<string>();
	private string m_menuName;
	private object m_menuData;
	private SSCallBackDelegate m_menuOnActive;
	private SSCallBackDelegate m_menuOnDeactive;
	private HashSet<SSController> m_hiding = new HashSet<SSController>();
	private Dictionary<SSController, Action> m_afterHide = new Dictionary<SSController, Action>();

	protected virtual void Awake()
	{
		m_Instance = this;
	}

	/// <summary>Loads a scene, inactive, so that showing it later costs nothing.</summary>
	public void PreLoadScene(string sceneName)
	{
		GetScene(sceneName);
	}

	/// <summary>Destroys every loaded scene that is not shown, except the ones named.</summary>
	public void DestroyInactiveScenes(params string[] exceptList)
	{
		foreach (string sceneName in new List<string>(m_scenes.Keys))
		{
			SSController ctrl = m_scenes[sceneName];
			if (ctrl == null)
			{
				m_scenes.Remove(sceneName);
			}
			else if (!ctrl.gameObject.activeSelf && !m_afterHide.ContainsKey(ctrl) && Array.IndexOf(exceptList, sceneName) < 0)
			{
				m_scenes.Remove(sceneName);
				Destroy(ctrl.gameObject);
			}
		}
	}

	/// <summary>Puts a scene in the menu slot (over the screens) and shows it.</summary>
	public virtual void LoadMenu(string sceneName, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		HideMenu();
		m_menuName = sceneName;
		m_menuData = data;
		m_menuOnActive = onActive;
		m_menuOnDeactive = onDeactive;
		ShowMenu();
	}

	public void ShowMenu()
	{
		if (m_menuName == null || m_menu != null)
		{
			return;
		}
		m_menu = GetScene(m_menuName);
		Show(m_menu, m_menuData, m_menuOnActive, m_menuOnDeactive);
	}

	public void HideMenu()
	{
		SSController menu = m_menu;
		m_menu = null;
		Hide(menu, null);
	}

	/// <summary>Shows a scene beside the current screen; it goes when the screen goes.</summary>
	public virtual void AddScreen(string sceneName, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		SSController ctrl = GetScene(sceneName);
		if (!m_screens.Contains(ctrl))
		{
			m_screens.Add(ctrl);
			Show(ctrl, data, onActive, onDeactive);
		}
	}

	/// <summary>Enters the current screen again.</summary>
	public virtual void Reset(object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		if (m_currentScreen != null)
		{
			ShowScreen(m_currentScreen, data, onActive, onDeactive, false);
		}
	}

	/// <summary>Sends the back key to the topmost shown scene (none while loading).</summary>
	public void KeyBack()
	{
		SSController top = m_popups.Count > 0 ? m_popups[m_popups.Count - 1] : m_menu != null ? m_menu : m_screens.Count > 0 ? m_screens[m_screens.Count - 1] : null;
		if (m_loading == null && top != null)
		{
			top.OnKeyBack();
		}
	}

	/// <summary>The shown scenes in display order, bottom to top: screens, menu, popups, loading scene.</summary>
	public List<SSController> GetShownScenes()
	{
		List<SSController> shown = new List<SSController>();
		List<SSController> all = new List<SSController>(m_screens);
		all.Add(m_menu);
		all.AddRange(m_popups);
		all.Add(m_loading);
		foreach (SSController ctrl in all)
		{
			if (ctrl != null && ctrl.gameObject.activeSelf)
			{
				shown.Add(ctrl);
			}
		}
		return shown;
	}

	/// <summary>Hides the popups and screens, then shows the scene as the current screen.</summary>
	protected void ShowScreen(string sceneName, object data, SSCallBackDelegate onActive, SSCallBackDelegate onDeactive, bool isRecorded)
	{
		if (isRecorded && m_currentScreen != null)
		{
			m_history.Add(m_currentScreen);
		}
		while (m_popups.Count > 0)
		{
			ClosePopUp(m_popups[m_popups.Count - 1], null);
		}
		while (m_screens.Count > 0)
		{
			SSController screen = m_screens[m_screens.Count - 1];
			m_screens.RemoveAt(m_screens.Count - 1);
			Hide(screen, null);
		}
		m_currentScreen = sceneName;
		SSController ctrl = GetScene(sceneName);
		m_screens.Add(ctrl);
		Show(ctrl, data, onActive, onDeactive);
	}

	protected void GoBack(object data, SSCallBackDelegate onActive, SSCallBackDelegate onDeactive)
	{
		if (m_history.Count > 0)
		{
			string sceneName = m_history[m_history.Count - 1];
			m_history.RemoveAt(m_history.Count - 1);
			ShowScreen(sceneName, data, onActive, onDeactive, false);
		}
	}

	/// <summary>Shows the scene on top of the popups; one already shown is hidden first.</summary>
	protected SSController ShowPopUp(string sceneName, object data, SSCallBackDelegate onActive, SSCallBackDelegate onDeactive)
	{
		SSController ctrl = GetScene(sceneName);
		ClosePopUp(ctrl, null);
		m_popups.Add(ctrl);
		Show(ctrl, data, onActive, onDeactive);
		return ctrl;
	}

	protected void ClosePopUp(SSController ctrl, SSCallBackDelegate onClosed)
	{
		if (m_popups.Remove(ctrl))
		{
			Hide(ctrl, onClosed);
		}
	}

	protected void ShowLoading(string sceneName)
	{
		if (m_loading == null)
		{
			m_loading = GetScene(sceneName);
			Show(m_loading, null, null, null);
		}
	}

	protected void HideLoading()
	{
		SSController loading = m_loading;
		m_loading = null;
		Hide(loading, null);
	}

	protected static bool Contains(List<SSController> layer, string sceneName)
	{
		foreach (SSController ctrl in layer)
		{
			if (ctrl != null && ctrl.name == sceneName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>The loaded scene of that name, else loads it inactive: the root's SSController.</summary>
	protected SSController GetScene(string sceneName)
	{
		SSController ctrl;
		if (m_scenes.TryGetValue(sceneName, out ctrl) && ctrl != null)
		{
			return ctrl;
		}
		GameObject root = Engine.LoadScene(sceneName, false);
		ctrl = root.GetComponent<SSController>();
		if (ctrl == null)
		{
			ctrl = root.AddComponent<SSController>();
		}
		m_scenes[sceneName] = ctrl;
		return ctrl;
	}

	/// <summary>Activates the scene, then OnSet(data), OnShow and the activation callback.</summary>
	private void Show(SSController ctrl, object data, SSCallBackDelegate onActive, SSCallBackDelegate onDeactive)
	{
		if (m_hiding.Contains(ctrl))
		{
			// Shown again from inside its own deactivation: done once that is over.
			m_afterHide[ctrl] = delegate { Show(ctrl, data, onActive, onDeactive); };
			return;
		}
		ctrl.OnActive = onActive;
		ctrl.OnDeactive = onDeactive;
		ctrl.gameObject.SetActive(true);
		ctrl.OnSet(data);
		ctrl.OnShow();
		if (ctrl.OnActive != null)
		{
			ctrl.OnActive(ctrl);
		}
	}

	/// <summary>OnHide, deactivates the scene, then its deactivation callback and onHidden.</summary>
	private void Hide(SSController ctrl, SSCallBackDelegate onHidden)
	{
		if (ctrl == null)
		{
			return;
		}
		m_hiding.Add(ctrl);
		ctrl.OnHide();
		ctrl.gameObject.SetActive(false);
		m_hiding.Remove(ctrl);
		SSCallBackDelegate onDeactive = ctrl.OnDeactive;
		ctrl.OnActive = null;
		ctrl.OnDeactive = null;
		if (onDeactive != null)
		{
			onDeactive(ctrl);
		}
		if (onHidden != null)
		{
			onHidden(ctrl);
		}
		Action after;
		if (m_afterHide.TryGetValue(ctrl, out after))
		{
			m_afterHide.Remove(ctrl);
			after();
		}
	}
}
