/*
 * Base component for spells. It holds the damage, the effect prefab spawned on a hit enemy, a
 * particle object and a sound name. Subclasses read m_damage and m_effect when handling triggers,
 * and other code can change the first three through the properties.
 */
using UnityEngine;

public class Spell : MonoBehaviour
{
    [SerializeField]
    protected float m_damage;

    [SerializeField]
    protected Effect m_effect;

    [SerializeField]
    protected GameObject m_particleEffect;

    [SerializeField]
    protected string m_soundEffect;

    //------------
    // GETTERS / SETTERS
    //------------

    public float Damage
    {
        get { return m_damage; }
        set { m_damage = value; }
    }

    public Effect SpellEffect
    {
        get { return m_effect; }
        set { m_effect = value; }
    }

    public GameObject ParticleEffect
    {
        get { return m_particleEffect; }
        set { m_particleEffect = value; }
    }

    public string SoundEffect
    {
        get { return m_soundEffect; }
    }
}
