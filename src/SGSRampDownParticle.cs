/*
 * Restarts a legacy particle emitter each time the object is enabled, then, after a delay, scales
 * its emission rates down to zero.
 */
using UnityEngine;

public class SGSRampDownParticle : MonoBehaviour
{
	[SerializeField]
	private float m_delayIncremenetTime;
	[SerializeField]
	private float m_rampDownTime; 

	private float m_delayTime; 
	private float m_origMinEmission;
	private float m_origMaxEmission;
	private float m_rampDownStateTime;
	private ParticleEmitter m_emitter;

	void Awake()
	{
		m_emitter = GetComponent<ParticleEmitter>();
		// The fields start at zero, so the emitter's original rates are recorded on the first
		// Awake.
		if(m_origMinEmission <= 0) m_origMinEmission = m_emitter.minEmission;
		if(m_origMaxEmission <= 0) m_origMaxEmission = m_emitter.maxEmission;
	}

	void OnEnable()
	{
		if(m_origMinEmission > 0) m_emitter.minEmission = m_origMinEmission; 
		if(m_origMaxEmission > 0) m_emitter.maxEmission = m_origMaxEmission; 
		m_rampDownStateTime = m_rampDownTime; 
		m_delayTime = 0;
		m_emitter.emit = false;
	}

	void Update()
	{
		// The delay counts down from 0 to minus m_delayIncremenetTime. With an increment of 0, it
		// never moves, and the ramp starts on the first frame.
		if(m_delayTime + m_delayIncremenetTime > 0) m_delayTime -= Time.deltaTime;
		if(m_delayTime <= 0)
		{
			if(m_emitter.emit == false) m_emitter.emit = true;
		}
		if(m_delayTime + m_delayIncremenetTime <= 0)
		{
			// The scale is the seconds of ramp left. With m_rampDownTime 2, the rates start at
			// twice their recorded values and reach zero after two seconds.
			m_emitter.minEmission = m_origMinEmission * m_rampDownStateTime;
			m_emitter.maxEmission = m_origMaxEmission * m_rampDownStateTime;
			m_rampDownStateTime -= Time.deltaTime;
			if(m_rampDownStateTime < 0)
			{
				m_rampDownStateTime = 0;
			}
		}
	}

	
}
