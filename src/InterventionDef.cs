/*
 * Holds one intervention's authored data as a Unity asset: the character, a title, an ordered list
 * of message lines, a popup ID, which side of the screen it appears on and a delay before it
 * shows. Callers read the data through getters, and nothing in this class changes it at runtime.
 */
using UnityEngine;

[System.Serializable]
public class InterventionDef : ScriptableObject
{
    [SerializeField]
    private string m_ID;

    [SerializeField]
    private string m_characterID;

    [SerializeField]
    private string m_title;

    [SerializeField]
    private string[] m_messages;

    [SerializeField]
    private string m_popupID;

    [SerializeField]
    private ScreenPosition m_screenPosition;

    [SerializeField]
    private float m_delay;

    public enum ScreenPosition
    {
        Left,
        Right
    }

    public string GetID()
    {
        return m_ID;
    }

    public string GetTitle()
    {
        return m_title;
    }

    public string CharacterID
    {
        get { return m_characterID; }
    }

    public string GetMessage()
    {
        // Returns the first message, or null when the array is empty. The indexed overload below
        // returns an empty string in the out-of-range case instead.
        if (m_messages.Length > 0)
        {
            return m_messages[0];
        }

        return null;            
    }

    public string GetMessage(int index)
    {
        // An index at or past the length gives an empty string rather than throwing. For example,
        // index 3 of three messages returns "".
        if (index >= m_messages.Length)
        {
            return string.Empty;
        }

        return m_messages[index];
    }

    /// <summary>
    /// Hands out the stored array itself, so any change a caller makes to it also changes the
    /// asset's messages.
    /// </summary>
    public string[] GetMessages()
    {
        return m_messages;
    }

    public int GetMessagesCount()
    {
        return m_messages.Length;
    }

    public string GetPopupID()
    {
        return m_popupID;
    }

    public float GetDelay()
    {
        return m_delay;
    }

    public ScreenPosition GetScreenPosition()
    {
        return m_screenPosition;
    }
}
