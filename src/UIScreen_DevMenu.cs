using UnityEngine;

/// <summary>
/// Developer menu; the vignette label mirrors the current post-process setting each time it opens.
/// </summary>
public class UIScreen_DevMenu : UIScreen
{
    [SerializeField]
    private UILabel m_postProcessVignetteLabel = null;

    public override void OnEnable()
    {
        base.OnEnable();

        // Label text is refreshed on enable only, so it does not follow changes made while the
        // menu is open.
        if (CameraPostProcessContainer.EnableVignette)
        {
            m_postProcessVignetteLabel.text = "Toggle Vignette (ON)";
        }
        else
        {
            m_postProcessVignetteLabel.text = "Toggle Vignette (OFF)";
        }
    }

    public void GoBackToWorldScreen()
    {
        GameSceneManager.GetInstance().ClosePopup();
    }

    public void GiveHardCurrency10()
    {
        
    }

    public void GiveHardCurrency100()
    {
        
    }

    public void GiveHardCurrency10000()
    {
        
    }

    public void GiveSoftCurrency1000()
    {
        
    }

    public void GiveSoftCurrency10000()
    {
        
    }

    public void GiveSoftCurrency1000000()
    {
        
    }

    private void GiveCurrency(ECurrencyType currencyType, int amount)
    {
        
    }

    public void GiveExp45()
    {
        
    }

    public void GiveExp1000()
    {
        
    }

    public void GiveExp10000()
    {
        
    }

    public void GiveExp100000()
    {
        
    }

    public void LevelUp()
    {
        
    }

    public void EnableSaving()
    {
        
    }

    public void DisableSaving()
    {
        
    }

    public void DisableInterventions()
    {
        
    }

    public void ResetGameData()
    {
        
    }

    public void RemovePremiumKey()
    {
        
    }

    public void UnlockLevels()
    {
        
    }

    public void TogglePostProcessVignette()
    {
        
    }
}
