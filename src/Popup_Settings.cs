/*
 * Shows and edits the music, sound-effect and language settings held by GameSettings and
 * SGLocalisation. OnEnable loads the sliders and on/off icons from stored state and mutes any
 * channel whose volume is 0. m_isInitialised stays false until OnShow. Until then Update keeps
 * forcing the sliders to refresh and the value-change handlers ignore events, so setup does not
 * write settings back. Both the toggle buttons and slider changes drive the mute flag, and a
 * per-channel flag makes the slider event raised by a toggle be skipped.
 */
using UnityEngine;

public class Popup_Settings : Popup
{
    [SerializeField]
    private GameObject m_musicOn;

    [SerializeField]
    private GameObject m_musicOff;

    [SerializeField]
    private GameObject m_sfxOn;

    [SerializeField]
    private GameObject m_sfxOff;

    [SerializeField]
    private UISlider m_musicSlider;

    [SerializeField]
    private UISlider m_sfxSlider;

    [SerializeField]
    private UILabel m_languageLabel;

    [SerializeField]
    private UIPopupList m_languagePopup;

    /// <summary>
    /// False from OnEnable until OnShow, and it gates the slider and language handlers.
    /// </summary>
    private bool m_isInitialised;

    private bool m_isMusicTogglePressed;

    private bool m_isSfxTogglePressed;

    public override void OnEnable()
    {
        base.OnEnable();
        GameData instance = GameData.GetInstance();
        if (instance == null)
        {
            // Without GameData the method returns before resetting the flags or loading any
            // values.
            return;
        }
        m_isInitialised = false;
        m_isMusicTogglePressed = false;
        m_isSfxTogglePressed = false;
        if (GameSettings.IsMusicMuted())
        {
            m_musicSlider.value = 0f;
        }
        else
        {
            m_musicSlider.value = GameSettings.GetMusicVolume();
        }
        if (GameSettings.IsSfxMuted())
        {
            m_sfxSlider.value = 0f;
        }
        else
        {
            m_sfxSlider.value = GameSettings.GetSfxVolume();
        }
        // A stored volume of 0 counts as muted, so a later toggle goes through the branch that
        // restores full volume.
        if (GameSettings.GetMusicVolume() == 0f)
        {
            GameSettings.SetMusicMuted(isMuted: true);
        }
        if (GameSettings.GetSfxVolume() == 0f)
        {
            GameSettings.SetSfxMuted(isMuted: true);
        }
        DisplayMusicMuted(GameSettings.IsMusicMuted());
        DisplaySfxMuted(GameSettings.IsSfxMuted());
        if (!(m_languageLabel == null))
        {
            // Setting the popup value here can raise OnLanguageChanged, which is ignored because
            // m_isInitialised is still false.
            string text = ParseLanguage(SGLocalisation.GetLanguage());
            m_languagePopup.value = text;
            m_languageLabel.text = text;
        }
    }

    private void Update()
    {
        if (!m_isInitialised)
        {
            m_musicSlider.ForceUpdate();
            m_sfxSlider.ForceUpdate();
        }
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnShow()
    {
        base.OnShow();
        m_isInitialised = true;
    }

    public void ToggleMusic()
    {
        // Setting the slider value below raises one value-change event, or none when the value is
        // unchanged. This flag makes that event be skipped so it does not overwrite the toggled
        // mute state, and is cleared after it.
        m_isMusicTogglePressed = true;
        if (GameSettings.IsMusicMuted())
        {
            // Unmuting a channel stored at volume 0 first sets it to full volume, so the slider
            // does not stay at 0.
            if (GameSettings.GetMusicVolume() <= 0f)
            {
                GameSettings.SetMusicVolume(1f);
            }
            m_musicSlider.value = GameSettings.GetMusicVolume();
        }
        else
        {
            m_musicSlider.value = 0f;
        }
        m_isMusicTogglePressed = false;
        // Icons are drawn from the negated state before the stored flag is flipped, so both end in
        // the new state.
        DisplayMusicMuted(!GameSettings.IsMusicMuted());
        GameSettings.SetMusicMuted(!GameSettings.IsMusicMuted());
    }

    public void ToggleSfx()
    {
        // Same flow as ToggleMusic, applied to sound effects.
        m_isSfxTogglePressed = true;
        if (GameSettings.IsSfxMuted())
        {
            if (GameSettings.GetSfxVolume() <= 0f)
            {
                GameSettings.SetSfxVolume(1f);
            }
            m_sfxSlider.value = GameSettings.GetSfxVolume();
        }
        else
        {
            m_sfxSlider.value = 0f;
        }
        m_isSfxTogglePressed = false;
        DisplaySfxMuted(!GameSettings.IsSfxMuted());
        GameSettings.SetSfxMuted(!GameSettings.IsSfxMuted());
    }

    public void OnMusicSliderDragFinished()
    {
    }

    public void OnMusicSliderValueChange()
    {
        if (!m_isInitialised)
        {
            return;
        }
        if (m_isMusicTogglePressed)
        {
            m_isMusicTogglePressed = false;
            return;
        }
        // The slider value becomes a whole percent only to decide muting. A value of 0.004 rounds
        // to 0 and mutes, while the raw value is still stored as the volume.
        int num = Mathf.RoundToInt(m_musicSlider.value * 100f);
        if (num > 0)
        {
            DisplayMusicMuted(isMuted: false);
            GameSettings.SetMusicMuted(isMuted: false);
        }
        else
        {
            DisplayMusicMuted(isMuted: true);
            GameSettings.SetMusicMuted(isMuted: true);
        }
        GameSettings.SetMusicVolume(m_musicSlider.value);
    }

    public void OnSfxSliderDragFinished()
    {
    }

    public void OnSfxSliderValueChange()
    {
        if (!m_isInitialised)
        {
            return;
        }
        if (m_isSfxTogglePressed)
        {
            m_isSfxTogglePressed = false;
            return;
        }
        int num = Mathf.RoundToInt(m_sfxSlider.value * 100f);
        if (num > 0)
        {
            DisplaySfxMuted(isMuted: false);
            GameSettings.SetSfxMuted(isMuted: false);
        }
        else
        {
            DisplaySfxMuted(isMuted: true);
            GameSettings.SetSfxMuted(isMuted: true);
        }
        GameSettings.SetSfxVolume(m_sfxSlider.value);
    }

    public void OnLanguageChanged()
    {
        if (m_isInitialised && !(m_languageLabel == null))
        {
            string language = m_languagePopup.value;
            m_languageLabel.text = language;
            // Maps the shown name back to a SystemLanguage, and unknown names fall back to
            // English.
            SystemLanguage language2 = ParseLanguage(language);
            SGLocalisation.SetLanguage(language2);
        }
    }

    private void DisplayMusicMuted(bool isMuted)
    {
        m_musicOff.SetActive(isMuted);
        m_musicOn.SetActive(!isMuted);
    }

    private void DisplaySfxMuted(bool isMuted)
    {
        m_sfxOff.SetActive(isMuted);
        m_sfxOn.SetActive(!isMuted);
    }

    /// <summary>
    /// Matches by substring in a fixed order, so a label only needs to contain the name, and
    /// anything else yields English.
    /// </summary>
    private SystemLanguage ParseLanguage(string language)
    {
        if (language.Contains("English"))
        {
            return SystemLanguage.English;
        }
        if (language.Contains("Deutsch"))
        {
            return SystemLanguage.German;
        }
        if (language.Contains("Polski"))
        {
            return SystemLanguage.Polish;
        }
        if (language.Contains("Pусский"))
        {
            return SystemLanguage.Russian;
        }
        if (language.Contains("Español"))
        {
            return SystemLanguage.Spanish;
        }
        if (language.Contains("Türk"))
        {
            return SystemLanguage.Turkish;
        }
        return SystemLanguage.English;
    }

    /// <summary>
    /// Inverse of the string overload for the six listed languages. Any other language shows as
    /// English.
    /// </summary>
    private string ParseLanguage(SystemLanguage language)
    {
        if (language == SystemLanguage.English)
        {
            return "English";
        }
        if (language == SystemLanguage.German)
        {
            return "Deutsch";
        }
        if (language == SystemLanguage.Polish)
        {
            return "Polski";
        }
        if (language == SystemLanguage.Russian)
        {
            return "Pусский";
        }
        if (language == SystemLanguage.Spanish)
        {
            return "Español";
        }
        if (language == SystemLanguage.Turkish)
        {
            return "Türk";
        }
        return "English";
    }
}
