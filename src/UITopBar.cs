using UnityEngine;
using System.Collections;

/// <summary>
/// The top bar: currency and experience counters that animate, a player name, and back and settings
/// buttons.
/// </summary>
public class UITopBar : MonoBehaviour 
{
	public delegate void OnButtonPress();

	/// <summary>
	/// Default length in seconds of the currency and experience count animations.
	/// </summary>
	const float ANIM_DURATION = 0.5f;

	//=====================================================================================
	// Serialized Members.
	//=====================================================================================
	[SerializeField] [Header("General")]
	private UILabel 		m_softCurrencyLabel	= null;
	[SerializeField]
	private UILabel 		m_hardCurrencyLabel	= null;
	[SerializeField]
	private UILabel 		m_nameLabel		= null;
	[SerializeField]
	private UIButton 		m_backButton 	= null;
	[SerializeField]
	private UIButton 		m_settingsButon = null;
	[SerializeField] [Header("Progress Bar")]
	private UILabel 		m_levelLabel 	= null;
	[SerializeField]
	private UISlider 		m_expBar 		= null;
	[SerializeField]
	private UISprite		m_expBarSprite	= null;
	[SerializeField]
	private Color			m_expBarDefaulColour;
	[SerializeField]
	private Color			m_expBarMaxLevelColour;

	//=====================================================================================
	// Members.
	//=====================================================================================
	private bool  			m_isChangingState					= false;

	// Cache.
	private int 			m_softCurrency		= 0;
	private int 			m_hardCurrency		= 0;
	private int 			m_experience		= 0;
	private int 			m_currentLevel 		= 0;

	private OnButtonPress 	m_onBackButtonPress = null;
	private bool 			m_isInteractable 	= true;

	//=====================================================================================
	// In-Editor Methods.
	//=====================================================================================
	void OnEnable()
	{
		GameData gameData = GameData.GetInstance();

		if(gameData == null)
		{
			return;
		}

		GameDataPlayer playerData = gameData.GetPlayerData();

		if(playerData == null)
		{
			return;
		}

		// Player data might not be initialised at this stage.
		if(m_nameLabel != null)
		{
			m_nameLabel.text = playerData.PlayerName;	
		}
		
		// Reads the saved values straight away, with no animation.
		UpdateCurrency();
		UpdateExperience();
	}

	void OnDisable()
	{
		StopAllCoroutines();
		// Applies the pending interactable state at once, because stopping coroutines can drop a
		// delayed change.
		SetInteractableState(m_isInteractable);
	}

	//=====================================================================================
	// Methods.
	//=====================================================================================
	public void UpdateCurrency()
	{
		GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
		// Data should be good to go, no need to make sure it is not null.
		m_softCurrency = playerData.GetCurrency(ECurrencyType.SoftCurrency);
		m_hardCurrency = playerData.GetCurrency(ECurrencyType.HardCurrency);

		if(m_softCurrencyLabel != null)
		{
			m_softCurrencyLabel.text = string.Empty + m_softCurrency; 
		}
		
		// Unlike the soft label, the hard currency label has no null check, so it must be
		// assigned.
		m_hardCurrencyLabel.text = string.Empty + m_hardCurrency;
	}

	public void UpdateCurrency( ECurrencyType currencyType, int amount, float duration = ANIM_DURATION )
	{
		if(currencyType == ECurrencyType.SoftCurrency)
		{
			// Animates from the cached shown value, so a call made during a running animation
			// starts from where the label is at that moment.
			AnimateCurrency(currencyType, m_softCurrency, m_softCurrency + amount, duration);
		}
		else if(currencyType == ECurrencyType.HardCurrency)
		{
			AnimateCurrency(currencyType, m_hardCurrency, m_hardCurrency + amount, duration);
		}
	}

	public void UpdateExperience()
	{
		if(m_levelLabel == null || m_expBar == null)
		{
			return;
		}

		GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
		m_currentLevel = playerData.GetLevel();
		m_levelLabel.text = string.Format(SGLocalisation.GetLocalisedString("PLAYER_LEVEL_COLON"), m_currentLevel.ToString());

		m_experience = playerData.GetExperience();

		float value = 0.0f;
		if(SkillSystem.HasReachedMaxLevel(m_currentLevel))
		{
			value = 1.0f;
			m_expBarSprite.color = m_expBarMaxLevelColour;
		}
		else
		{
			m_expBarSprite.color = m_expBarDefaulColour;
			// Example: 50 experience with 200 needed for the next level gives a bar value of 0.25.
			// This assumes experience counts within the current level.
			value = (float)m_experience / (float)SkillSystem.GetNextLevelExperience(m_currentLevel);
		}

		m_expBar.value = value;
	}

	public void UpdateExperience( int amount, bool skip = false )
	{
		if(m_levelLabel == null || m_expBar == null)
		{
			return;
		}

		// Snaps to the saved values first. The tween below then counts up from the saved
		// experience by amount.
		UpdateExperience();

		// No need to update with any experience. Also no need to start the coroutine.
		if(SkillSystem.HasReachedMaxLevel(m_currentLevel))
		{
			return;
		}

		int nextLevelExp		= SkillSystem.GetNextLevelExperience(m_currentLevel);
		// After a level-up the tween value keeps counting from the old level, so the thresholds
		// passed are subtracted to get progress within the new level.
		int previousNextLevelExp = 0;				// Used to make sure that we show the correct progress when levelling up.
		bool nextLevel			= false;			// We can use this to know that we have reached the next level.

		// "Icecream" label animation using Levitaty - http://dentedpixel.com/LeanTweenDocumentation/pages/lean.html
		LeanTween.value(this.gameObject, m_experience, m_experience + amount, skip ? 0.001f : ANIM_DURATION)
			.setIgnoreTimeScale(true)
			.setOnUpdate((float val)=>
			{
				// Current test value.
				int testVal = (int)val;

				// We have leveled up.
				if(testVal - previousNextLevelExp >= nextLevelExp)
				{
					// Only one level-up is detected per update frame. A single large frame step
					// can therefore cross a threshold without raising the level again.
					m_currentLevel++;

					// Actualise level label.
					m_levelLabel.text= string.Format(SGLocalisation.GetLocalisedString("PLAYER_LEVEL_COLON"), m_currentLevel.ToString());
					previousNextLevelExp += nextLevelExp;
					nextLevelExp = SkillSystem.GetNextLevelExperience(m_currentLevel);
					nextLevel = true;
				}

				if(nextLevel)
				{
					testVal -= previousNextLevelExp;
				}

				float val2Return = 0.0f;
				if(SkillSystem.HasReachedMaxLevel(m_currentLevel))
				{
					val2Return = 1.0f;
					m_expBar.value = val2Return;
				}
				else
				{
					val2Return = (float)testVal / (float)nextLevelExp;
					m_expBar.value = val2Return;
				}
			});
	}

	public void AnimateCurrency( ECurrencyType currencyType, int previousAmount, int newAmount, float duration = ANIM_DURATION )
	{
		if(currencyType == ECurrencyType.SoftCurrency)
		{
			if(m_softCurrencyLabel != null)
			{
				// Cancels any running soft tween first, so two tweens do not fight over the label.
				// The hard branch does the same.
				LeanTween.cancel(m_softCurrencyLabel.gameObject);
				// "Icecream" label animation using Levitaty - http://dentedpixel.com/LeanTweenDocumentation/pages/lean.html
				LeanTween.value(m_softCurrencyLabel.gameObject, (float)previousAmount, (float)newAmount, duration)
					.setIgnoreTimeScale(true)
					.setOnUpdate((float val)=>
					{
						int val2 = (int)val;
						m_softCurrencyLabel.text = string.Empty + val2;
						m_softCurrency = val2;
					});
			}
		}
		else
		{
			LeanTween.cancel(m_hardCurrencyLabel.gameObject);
			// "Icecream" label animation using Levitaty - http://dentedpixel.com/LeanTweenDocumentation/pages/lean.html
			LeanTween.value(m_hardCurrencyLabel.gameObject, (float)previousAmount, (float)newAmount, duration)
				.setIgnoreTimeScale(true)
				.setOnUpdate((float val)=>
				{
					int val2 = (int)val;
					m_hardCurrencyLabel.text = string.Empty + val2; 
					m_hardCurrency = val2;
				});
		}
	}

	public void OpenSettings()
	{	
		GameSceneManager.GetInstance().ShowPopup("Popup_Settings", null, null, null);
	}

	public void GoBackToPreviousScreen()
	{
		if(m_onBackButtonPress != null)
		{
			m_onBackButtonPress();
		}
		else
		{
			UIActions.GetInstance().GoBackToPreviousScreen(null);	
		}
	}

	public void SetOnBackButtonPress( OnButtonPress onButtonPress )
	{
		m_onBackButtonPress = onButtonPress;
	}

	public void SetInteractable( bool isInteractable )
	{
		// The value is stored at once. A delayed coroutine reads it when it runs, so only the
		// latest request takes effect.
		m_isInteractable = isInteractable;

		if(isInteractable)
		{
			// Enabling is delayed by 0.05s, and only one delayed enable runs at a time. Disabling
			// always happens at once.
			if(!m_isChangingState)
			{
				StartCoroutine(SetInteractableCoroutine(false));
				m_isChangingState = true;
			}
		}
		// Change Immediately. No need for a delay to show the 
		// top bar in a non-interactable status.
		else
		{
			StartCoroutine(SetInteractableCoroutine(true));
		}
	}

	IEnumerator SetInteractableCoroutine( bool isInstant )
	{
		// No delay if instant.
		if(!isInstant)
		{
			yield return new WaitForSeconds(0.05f);
		}
		
		SetInteractableState(m_isInteractable);
		// Clearing this flag allows the next enable request to start a new delay.
		m_isChangingState = false;
	}

	void SetInteractableState( bool state ) 
	{
		if(m_backButton != null)
		{
			m_backButton.isEnabled = state;
		}

		if(m_settingsButon != null)
		{
			m_settingsButon.isEnabled = state;
		}
	}

	//=====================================================================================
	// Getters & Setters.
	//=====================================================================================
	public bool IsInteractable()
	{
		return m_isInteractable;
	}
}
