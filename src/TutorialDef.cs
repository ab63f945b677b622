/*
 * Asset for one tutorial step. It holds the ID that TutorialManager uses to find the step's
 * GameObject by name, and the screen or pop-up the step waits for.
 */
using UnityEngine;

public class TutorialDef : ScriptableObject
{
    [SerializeField]
    private string m_tutorialID;

    [SerializeField]
    private string m_screenID;

    public string GetTutorialID()
    {
        return m_tutorialID;
    }

    public string GetScreenID()
    {
        return m_screenID;
    }
}
