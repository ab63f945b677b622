using UnityEngine;

/// <summary>
/// A HUD slot holding one equipped spell: shows its icon, asks the gameplay screen to cast it when
/// tapped, and blocks it for the spell's cooldown after a cast.
/// </summary>
public class UISpellSlot : MonoBehaviour
{
	[SerializeField] private UISprite m_icon;
	/// <summary>
	/// Filled sprite over the icon; its fill shows the share of the cooldown still to run.
	/// </summary>
	[SerializeField] private UISprite m_cooldownSprite;

	private SkillSpellDef m_spellDef;
	private float m_cooldownTime;

	public SkillSpellDef SpellDef
	{
		get { return m_spellDef; }
	}

	public void SetSpell(SkillDef spell)
	{
		m_spellDef = spell as SkillSpellDef;
		m_cooldownTime = 0.0f;
		m_icon.spriteName = m_spellDef.SlotSpriteName;
		m_cooldownSprite.fillAmount = 0.0f;
	}

	public bool IsCooldown()
	{
		return m_cooldownTime > 0.0f;
	}

	public void SetCooldown()
	{
		m_cooldownTime = m_spellDef.Cooldown;
		m_cooldownSprite.fillAmount = 1.0f;
	}

	/// <summary>
	/// Game time, so the cooldown stops while the game is paused.
	/// </summary>
	private void Update()
	{
		if (m_cooldownTime <= 0.0f)
		{
			return;
		}

		m_cooldownTime -= Time.deltaTime;
		m_cooldownSprite.fillAmount = m_cooldownTime > 0.0f ? m_cooldownTime / m_spellDef.Cooldown : 0.0f;
	}

	/// <summary>
	/// NGUI's tap on the slot's button.
	/// </summary>
	private void OnClick()
	{
		GameScene_Gameplay gameplay = GetComponentInParent<GameScene_Gameplay>();
		if (gameplay != null)
		{
			gameplay.OnSpellSlotTouched(this);
		}
	}
}
