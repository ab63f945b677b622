/*
 * Replaces built-in gravity on the Rigidbody found in Start with an inverse-square pull toward the
 * closest point on a spline, applied each physics step.
 */
using UnityEngine;

public class SplineGravitySimulator : MonoBehaviour
{
    public Spline spline;

    private Rigidbody m_rigidBody;
    public float gravityConstant = 9.81f;

    public int iterations = 5;

    // Use this for initialization
    void Start()
    {
        m_rigidBody = GetComponent<Rigidbody>();
        m_rigidBody.useGravity = false;
    }

    void FixedUpdate()
    {
        if (m_rigidBody == null || spline == null)
        {
            return;
        }

        Vector3 attractorPosition = spline.GetPositionOnSpline(spline.GetClosestPointParam(m_rigidBody.position, iterations, 0f, 1f, 0.01f));

        Vector3 difference = attractorPosition - m_rigidBody.position;

        // Scaling the difference by its magnitude to the power of -3 gives a unit direction over
        // distance squared; multiplying by mass keeps the acceleration independent of mass, so at
        // distance 2 it is gravityConstant / 4.
        Vector3 forceVector = difference * Mathf.Pow(difference.magnitude, -3) * gravityConstant * (m_rigidBody.mass);
        m_rigidBody.AddForce(forceVector);
    }
}
