/*
 * Shows a floating health bar for an enemy in the UI camera's space. On the first enable it
 * instantiates the bar prefab under the UI camera, attaches a UIFollowTarget that tracks this
 * transform, and starts the slider fully transparent. Every enable resets the display timer and
 * deactivates an existing bar. Each frame Update follows the enemy's DisplayHealthBar flag: it
 * fades in and refreshes the slider from current and maximum health, and after `lifetime` seconds
 * (0 means no limit) it fades out and clears the flag.
 */
using UnityEngine;

public class UIEnemyHealthBar : MonoBehaviour {

	[SerializeField]
	private GameObject healthBar = null;
	[SerializeField]
	private float lifetime = 0.0f;
	[SerializeField]
	private string gameCameraTag;
	[SerializeField]
	private string UICameraTag;
	[SerializeField]
	private float m_fadeDuration = 0.1f;


	[SerializeField]
	private AIEnemy enemyScript = null;

	private GameObject m_healthBarObj = null;
	private float m_stateTime = 0.0f; //how long has this health bar been active for
	private UISlider m_bar = null;

	private bool m_isInitialised = false;

	/// <summary>
	/// True while the bar is faded out or deactivated. Update uses it so each fade-in or fade-out
	/// is started once per change, not every frame.
	/// </summary>
	private bool m_isHidden = false; 

	void OnEnable()
	{
		m_stateTime = 0.0f;

		if(!m_isInitialised)
		{
			Initialise();
		}

		if(m_healthBarObj != null)
		{
			m_healthBarObj.SetActive(false);
			m_isHidden = true;
		}
	}

	private void Initialise()
	{
		Camera gameCam = GameObject.FindWithTag(gameCameraTag).GetComponent<Camera>();
		Camera uiCam = GameObject.FindWithTag(UICameraTag).GetComponent<Camera>();

		// If anything is missing, initialisation is left unfinished. m_isInitialised stays false,
		// so the next OnEnable tries again, and Update returns early because m_healthBarObj is
		// still null.
		if(enemyScript == null || gameCam == null || uiCam == null || healthBar == null)
		{
			return;
		}

		m_healthBarObj = GameObject.Instantiate(healthBar) as GameObject;
		m_healthBarObj.transform.parent = uiCam.transform;
		m_healthBarObj.transform.localScale = new Vector3(1.760563f, 1.760563f, 1.0f);
		m_healthBarObj.SetActive(true);
		m_bar = m_healthBarObj.GetComponentInChildren<UISlider>();
		// The bar starts invisible and appears only when Update first fades it in.
		m_bar.alpha = 0.0f;

		UIFollowTarget script = m_healthBarObj.AddComponent<UIFollowTarget>();

		script.target = this.transform;
		script.gameCamera = gameCam;
		script.uiCamera = uiCam;
		// The follower is given both cameras so it can place the UI bar over the enemy's on-screen
		// position.
		script.disableIfInvisible = true;

		m_isHidden = true;
		m_isInitialised = true;
	}

	void Update () 
	{
		if(m_healthBarObj == null) return;	//not constructed yet

		if(enemyScript.DisplayHealthBar)
		{
			if(m_isHidden)
			{
				this.FadeBar(1.0f);
				// OnEnable deactivates the bar object, so it must be reactivated before the
				// fade-in can be seen.
				if(!m_healthBarObj.activeInHierarchy)
				{
					m_healthBarObj.SetActive (true);
				}

				m_isHidden	= false;
			}

			// With lifetime 3, the bar stays up for about 3 seconds of accumulated frame time.
			// Then it fades out and clears the enemy's flag, so the next frame takes the hidden
			// branch.
			if(m_stateTime >= lifetime  && lifetime != 0.0f)
			{
				this.FadeBar(0.0f);
				enemyScript.DisplayHealthBar = false;
				m_stateTime = 0.0f;
			}
			else
			{
				m_stateTime += Time.deltaTime;
				// The slider is refreshed only on frames where the timer is still running.
				m_bar.value = enemyScript.CurrentHealth/enemyScript.Health;
			}
		}
		else
		{
			if(!m_isHidden)
			{
				this.FadeBar(0.0f);
				m_isHidden = true;
			}
			return;
		}
	}

	private void FadeBar(float alpha)
	{
		TweenAlpha.Begin(m_bar.gameObject, m_fadeDuration, alpha);
		// The first child is tweened with the same duration and target alpha as the slider root.
		TweenAlpha.Begin(m_bar.transform.GetChild(0).gameObject, m_fadeDuration, alpha);	//the fg	
	}
}
