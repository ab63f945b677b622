using UnityEngine;

/// <summary>
/// Class that implements the vignette screen.
/// </summary>
public class UIScreen_Vignette : UIScreen
{
}
