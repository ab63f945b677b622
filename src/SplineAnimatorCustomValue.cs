/*
 * Moves and turns the object along a spline over time, and tints its material between red and blue
 * by the spline's custom value at the same parameter.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SplineAnimatorCustomValue : MonoBehaviour
{
    public Spline spline;
    public WrapMode wrapMode = WrapMode.Once;
    public float passedTime = 0;
    public float speed = 1;

    public float offSet;

    private Renderer m_renderer;

    private void Awake()
    {
        m_renderer = GetComponent<Renderer>();
    }

    void Update()
    {
        passedTime+= Time.deltaTime* speed;

        // The offset shifts only the sampled parameter, not passedTime, and the wrap mode folds
        // the sum into 0 to 1.
        float t = SplineUtilities.SplineUtils.WrapValue(passedTime + offSet, 0, 1f, wrapMode);
        float val = spline.GetCustomValueOnSpline(t);
        transform.position = spline.GetPositionOnSpline(t);
        transform.rotation = spline.GetOrientationOnSpline(t);

        // A value of 0.5 gives (0.5, 0, 0.5) purple.
        m_renderer.material.color = Color.red * (1 - val) + Color.blue * val;
    }
}
