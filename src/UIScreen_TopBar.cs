using UnityEngine;

/// <summary>
/// Class that implements the top bar logic.
/// </summary>
public class UIScreen_TopBar : SGScene
{
	/// The player soft currency label
	[SerializeField]
	UILabel m_softCurrencyLabel;
	
	/// The player hard currency label
	[SerializeField]
	UILabel m_hardCurrencyLabel;
	
	/// The player name label
	[SerializeField]
	UILabel m_nameLabel;
	
	/// The player level label
	[SerializeField]
	UILabel	m_levelLabel;

	/// The player level sprite
	[SerializeField]
	UISprite m_levelSprite;

	#region Methods
	/// <summary>
	/// MonoBehaviour method implementation.
	/// </summary>
	public override void OnEnable()
	{
        base.OnEnable();
		
        GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
		
        // if no player data then ignore
        if (playerData == null)
            return;
		
        int currentLevel = playerData.GetLevel();
		
        m_softCurrencyLabel.text = string.Empty + playerData.GetCurrency(ECurrencyType.SoftCurrency);
        m_hardCurrencyLabel.text = string.Empty + playerData.GetCurrency(ECurrencyType.HardCurrency);
		
        m_nameLabel.text = playerData.PlayerName;
		
        if (m_levelLabel != null)
        {
            m_levelLabel.text = currentLevel.ToString();
        }
		
        if (m_levelSprite != null)
        {
            m_levelSprite.gameObject.SetActive(true);

            // Fill is the experience divided by the amount needed for the next level. Example: 300
            // of 1200 gives 0.25. A zero requirement divides by zero in float.
            float currentLevelProgress = (float)playerData.GetExperience()/(float)SkillSystem.GetNextLevelExperience(currentLevel);
            
            m_levelSprite.fillAmount = currentLevelProgress;
        }
	}
	
	/// <summary>
	/// Reduces the specified currency.
	/// </summary>
	/// <param name="currencyType">Currency type</param>
	/// <param name="previousAmount">Previous amount</param>
	/// <param name="currentAmount">Current amount</param>
	public void ReduceCurrency(ECurrencyType currencyType, int previousAmount, int currentAmount)
	{
		if(currencyType == ECurrencyType.SoftCurrency)
		{
			// Stopping a running tween first keeps two tweens from writing to the same label.
			LeanTween.cancel(m_softCurrencyLabel.gameObject);
			
			// Counts the label from the old value to the new one over 0.5 seconds, truncating each
			// frame's value.
			LeanTween.value(m_softCurrencyLabel.gameObject, previousAmount, currentAmount, 0.5f).setOnUpdate(
				delegate(float val)
				{
					int iVal = (int) val;
					m_softCurrencyLabel.text = string.Empty + iVal;
				});
		}
		else
		{
			LeanTween.cancel(m_hardCurrencyLabel.gameObject);

			LeanTween.value(m_hardCurrencyLabel.gameObject, previousAmount, currentAmount, 0.5f).setOnUpdate(
				delegate(float val)
				{
					int iVal = (int) val;
					m_hardCurrencyLabel.text = string.Empty + iVal;
				});
		}

	}

	#endregion
}
