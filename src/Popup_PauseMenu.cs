/*
 * Pause popup shown during gameplay: it shows the developer buttons only in debug builds and keeps
 * the level passed to it so RestartGame can reload that level. Each button action informs the
 * GameManager and closes the popup, and restart and exit also change scene. The back key resumes.
 */
using UnityEngine;

public class Popup_PauseMenu : Popup_Settings
{
	[SerializeField]
	private GameObject[] m_devButtons;

	private LevelDef m_levelDef;

	public override void OnEnable()
	{
		base.OnEnable();
		// Applied on every enable, so each opening of the popup shows or hides the developer
		// buttons to match the build.
		if (global::RENNOTIA.Debugging.Debug.IsDebugBuild())
		{
			for (int i = 0; i < m_devButtons.Length; i++)
			{
				m_devButtons[i].SetActive(value: true);
			}
		}
		else
		{
			for (int j = 0; j < m_devButtons.Length; j++)
			{
				m_devButtons[j].SetActive(value: false);
			}
		}
	}

	public override void OnSet(object data)
	{
		base.OnSet(data);
		// The data must be a LevelDef, or the cast throws; RestartGame reloads this level.
		m_levelDef = (LevelDef)data;
	}

	public override void OnKeyBack()
	{
		ResumeGame();
	}

	public void ResumeGame()
	{
		GameManager.GetInstance().ResumeGame();
		Close();
	}

	public void RestartGame()
	{
		GameManager.GetInstance().OnRestart();
		GameSceneManager.GetInstance().GoToGameplayScene(m_levelDef, destroyInactiveScenes: true);
		Close();
	}

	public void ExitGame()
	{
		GameManager.GetInstance().OnExit();
		Close();
		GameSceneManager.GetInstance().GoToWorldScene();
	}

	public void WinLevel()
	{
		// The game is resumed and the popup closed before EndGame is called with success.
		GameManager.GetInstance().ResumeGame();
		Close();
		GameManager.GetInstance().EndGame(succeeded: true);
	}
}
