using UnityEngine;

/// <summary>
/// The camera's vignette post effect; its enabled flag is the vignette switch. Nothing is rendered
/// here.
/// </summary>
public class FXPostProcess : MonoBehaviour
{
}
