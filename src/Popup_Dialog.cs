/*
 * Plays an InterventionSequence as a series of character dialogs. OnSet loads the current
 * intervention, fills the labels and plays a show animation on the side the intervention names.
 * Update waits for that animation to end before pausing the game; after a hide animation it either
 * starts the next intervention or closes the dialog. OnClick steps through messages and, past the
 * last, ends the intervention, resumes the game and starts the hide animation. The show and hide
 * flags make clicks be ignored while an animation plays.
 */
using UnityEngine;

public class Popup_Dialog : Popup
{
	public override void OnEnable()
	{
		base.OnEnable();
		// Every portrait starts hidden; StartDialog turns on the matching one.
		for (int i = 0; i < this.m_characters.Length; i++)
		{
			this.m_characters[i].SetActive(false);
		}
		this.m_interventionSeq = null;
		this.m_currentIntervention = null;
		this.m_isHideCharacter = false;
		this.m_isClicked = false;
		this.m_messageIndex = 0;
	}

	public override void OnSet(object data)
	{
		base.OnSet(data);
		// A null payload leaves the popup idle, with no intervention loaded.
		if (data == null)
		{
			return;
		}
		this.m_interventionSeq = (InterventionSequence)data;
		this.m_currentIntervention = this.m_interventionSeq.GetCurrentIntervention().GetDefinition();
		this.StartDialog();
		this.m_isShowCharacter = true;
		if (this.m_currentIntervention.GetScreenPosition() == InterventionDef.ScreenPosition.Left)
		{
			this.m_anim.Play(this.m_animShowLeft);
		}
		else
		{
			this.m_anim.Play(this.m_animShowRight);
		}
	}

	public override void OnShow()
	{
		base.OnShow();
	}

	public override void OnHide()
	{
		base.OnHide();
		GameManager instance = GameManager.GetInstance();
		if (instance != null)
		{
			instance.ResumeGame();
		}
	}

	private void Update()
	{
		if (this.m_isShowCharacter)
		{
			// The game is paused only once the show animation has finished.
			if (!this.m_anim.isPlaying)
			{
				GameManager instance = GameManager.GetInstance();
				if (instance != null)
				{
					instance.PauseGame(null);
				}
				this.m_isShowCharacter = false;
			}
		}
		else if (this.m_isHideCharacter && !this.m_anim.isPlaying)
		{
			// SetNextIntervention already ran in OnClick, so this is the following intervention;
			// null is taken as the end of the sequence.
			Intervention currentIntervention = this.m_interventionSeq.GetCurrentIntervention();
			if (currentIntervention != null)
			{
				this.m_currentIntervention = currentIntervention.GetDefinition();
				this.StartDialog();
				if (this.m_currentIntervention.GetScreenPosition() == InterventionDef.ScreenPosition.Left)
				{
					this.m_anim.Play(this.m_animShowLeft);
				}
				else
				{
					this.m_anim.Play(this.m_animShowRight);
				}
				this.m_isShowCharacter = true;
			}
			else
			{
				GameSceneManager.GetInstance().CloseDialog(null);
			}
			this.m_isHideCharacter = false;
		}
	}

	public void OnClick()
	{
		// Clicks are dropped while a show or hide animation is pending.
		if (this.m_isHideCharacter || this.m_isShowCharacter || this.m_isClicked)
		{
			return;
		}
		this.m_isClicked = true;
		// Example: with 3 messages, clicks move the index 0 to 1 to 2, showing each message, and
		// the third click reaches 3 and ends the intervention.
		this.m_messageIndex++;
		if (this.m_messageIndex < this.m_currentIntervention.GetMessagesCount())
		{
			this.m_textLabel.text = SGLocalisation.GetLocalisedString(this.m_currentIntervention.GetMessage(this.m_messageIndex));
		}
		else
		{
			// The game resumes here, before the hide animation, and OnHide resumes it again when
			// the popup hides.
			this.m_interventionSeq.GetCurrentIntervention().EndIntervention();
			this.m_interventionSeq.SetNextIntervention();
			GameManager instance = GameManager.GetInstance();
			if (instance != null)
			{
				instance.ResumeGame();
			}
			if (this.m_currentIntervention.GetScreenPosition() == InterventionDef.ScreenPosition.Left)
			{
				this.m_anim.Play(this.m_animHideLeft);
			}
			else
			{
				this.m_anim.Play(this.m_animHideRight);
			}
			this.m_isHideCharacter = true;
		}
		this.m_isClicked = false;
	}

	private void StartDialog()
	{
		this.m_characterNameLabel.text = SGLocalisation.GetLocalisedString(this.m_currentIntervention.GetTitle());
		this.m_textLabel.text = SGLocalisation.GetLocalisedString(this.m_currentIntervention.GetMessage(0));
		for (int i = 0; i < this.m_characters.Length; i++)
		{
			this.m_characters[i].SetActive(false);
		}
		// Adonia, Peasant and Diri map to m_characters indices 0, 1 and 2; any other ID leaves
		// every portrait hidden.
		string characterID = this.m_currentIntervention.CharacterID;
		if (characterID == "Adonia")
		{
			this.m_characters[0].SetActive(true);
		}
		else if (characterID == "Peasant")
		{
			this.m_characters[1].SetActive(true);
		}
		else if (characterID == "Diri")
		{
			this.m_characters[2].SetActive(true);
		}
		// The index restarts at the first message, which was set on the label above.
		this.m_messageIndex = 0;
	}

	[SerializeField]
	private UILabel m_characterNameLabel;

	[SerializeField]
	private UILabel m_textLabel;

	[SerializeField]
	private GameObject[] m_characters;

	[SerializeField]
	private Animation m_anim;

	[SerializeField]
	private string m_animShowLeft;

	[SerializeField]
	private string m_animHideLeft;

	[SerializeField]
	private string m_animShowRight;

	[SerializeField]
	private string m_animHideRight;

	private InterventionSequence m_interventionSeq;

	private InterventionDef m_currentIntervention;

	private int m_messageIndex;

	private bool m_isShowCharacter;

	private bool m_isHideCharacter;

	private bool m_isClicked;

	/// <summary>
	/// Lists the character IDs in the same order as the m_characters indices.
	/// </summary>
	private enum ECharacter
	{
		Adonia,
		Peasant,
		Diri
	}
}
