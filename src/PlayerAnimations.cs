using UnityEngine;

/// <summary>
/// Animations Belongs to Player
/// </summary>
public class PlayerAnimations
{
    /// <summary>
    /// Clip names are looked up by string on Animation components, so they must match the clip
    /// names exactly.
    /// </summary>
    public const string ANIM_SHOOT = "Shooting";
    public const string ANIM_WEAPON_SHOOT = "Bow_Shooting";

}
