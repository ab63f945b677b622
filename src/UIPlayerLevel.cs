using UnityEngine;

/// <summary>
/// The player level and experience display.
/// </summary>
public class UIPlayerLevel : MonoBehaviour 
{
	//=====================================================================================
	// Serialized Fields.
	//=====================================================================================
	[SerializeField]
	private UILabel m_levelLabel = null;
	[SerializeField]
	private UILabel m_expLabel	 = null;
	[SerializeField]
	private UISprite m_expBar	 = null;

	//=====================================================================================
	// Methods.
	//=====================================================================================
	public void AnimateExperience( int currentLevel, int nextLevelExperience, float currentExperience, float newExperience )
	{
	}
}
