/*
 * Developer menu whose button handlers change game state directly: granting currency or
 * experience, toggling saving, interventions and the vignette effect, resetting data, removing the
 * premium key and unlocking levels. Currency and experience grants update player data, refresh the
 * top bar, then save. The vignette label reflects the current setting only when the menu is
 * enabled.
 */
using UnityEngine;

public class UIScreen_DevMenu : UIScreen
{
    [SerializeField]
    private UILabel m_postProcessVignetteLabel = null;

    public override void OnEnable()
    {
        base.OnEnable();

        // The label is set only on enable, so toggling the vignette does not change it until the
        // menu reopens.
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
        GiveCurrency(ECurrencyType.HardCurrency, 10);
    }

    public void GiveHardCurrency100()
    {
        GiveCurrency(ECurrencyType.HardCurrency, 100);
    }

    public void GiveHardCurrency10000()
    {
        GiveCurrency(ECurrencyType.HardCurrency, 10000);
    }

    public void GiveSoftCurrency1000()
    {
        GiveCurrency(ECurrencyType.SoftCurrency, 1000);
    }

    public void GiveSoftCurrency10000()
    {
        GiveCurrency(ECurrencyType.SoftCurrency, 10000);
    }

    public void GiveSoftCurrency1000000()
    {
        GiveCurrency(ECurrencyType.SoftCurrency, 1000000);
    }

    /// <summary>
    /// Adds to player data first, passes the same amount to the top bar, then saves.
    /// </summary>
    private void GiveCurrency(ECurrencyType currencyType, int amount)
    {
        GameData.GetInstance().GetPlayerData().AddCurrency(currencyType, amount);
        UIScreen.GetTopBar().UpdateCurrency(currencyType, amount);
        GameData.GetInstance().SaveGame();
    }

    public void GiveExp45()
    {
        GiveExp(45);
    }

    public void GiveExp1000()
    {
        GiveExp(1000);
    }

    public void GiveExp10000()
    {
        GiveExp(10000);
    }

    public void GiveExp100000()
    {
        GiveExp(100000);
    }

    public void LevelUp()
    {
        GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
        // Grants exactly the gap to the next-level experience value, e.g. 300 needed with 120 held
        // gives 180.
        GiveExp(SkillSystem.GetNextLevelExperience(playerData.GetLevel()) - playerData.GetExperience());
    }

    private void GiveExp(int amount)
    {
        GameData.GetInstance().GetPlayerData().AddExperience(amount);
        UIScreen.GetTopBar().UpdateExperience();
        GameData.GetInstance().SaveGame();
    }

    public void EnableSaving()
    {
        GameData.GetInstance().EnableSave = true;
    }

    public void DisableSaving()
    {
        GameData.GetInstance().EnableSave = false;
    }

    public void DisableInterventions()
    {
        InterventionManager.GetInstance().IsEnabled = false;
    }

    /// <summary>
    /// Unlike the grants, no SaveGame call follows here.
    /// </summary>
    public void ResetGameData()
    {
        GameData.GetInstance().ResetData();
    }

    public void RemovePremiumKey()
    {
        GameData.GetInstance().HasPremiumKey = false;
        GameData.GetInstance().SaveGame();
    }

    public void UnlockLevels()
    {
        GameData.GetInstance().LevelData.UnlockAllLevels();
        GameData.GetInstance().SaveGame();
    }

    public void TogglePostProcessVignette()
    {
        CameraPostProcessContainer.EnableVignette = !CameraPostProcessContainer.EnableVignette;
    }
}
