using System;
using UnityEngine;

/// <summary>
/// Registers this object with the fog-of-war manager while enabled so the area within Radius tiles
/// around it is revealed.
/// </summary>
public class SGFOWRevealer : MonoBehaviour
{
    [HideInInspector]
    public Int16 PreviousTileX;		// Tile position on X axis
    [HideInInspector]
    public Int16 PreviousTileZ;		// Tile position on Z axis
    [HideInInspector]
    public Byte PreviousRadiusInTiles;	// Radius that has been revealed by the revealer (in tiles)

    [SerializeField]
    private Byte m_radius = 5;

    private void OnEnable()
    {
        SGFOWManager fowManager = SGFOWManager.Instance;
        // With no manager instance the revealer stays unregistered; re-enabling after one exists
        // registers it then.
        if (fowManager == null) {
            return;
        }

        fowManager.AddRevealer(gameObject);
    }

    private void OnDisable()
    {
        SGFOWManager fowManager = SGFOWManager.Instance;
        if (fowManager == null) {
            return;
        }

        fowManager.RemoveRevealer(gameObject);
    }

    public Byte Radius {
        get { return m_radius; }
    }
}
