using UnityEngine;

public class CameraShake : MonoBehaviour 
{
	[SerializeField]
	private Camera m_camera;

	[SerializeField]
	private float m_degrees = 5.0f;
	[SerializeField]
	private float m_duration = 0.42f;
	[SerializeField]
	private float m_settleDownDuration = 1.6f;

	/// <summary>
	/// Rocks the camera around its local X axis in a looping shake. A second tween eases the
	/// amplitude from m_degrees down to 0 over m_settleDownDuration, then stops the camera's tweens.
	/// </summary>
	public void ShakeCamera()
	{
		LTDescr shakeTween = LeanTween.rotateAroundLocal(m_camera.gameObject, Vector3.right, m_degrees, m_duration).setEase(LeanTweenType.easeShake).setLoopClamp();
		LeanTween.value(     gameObject, m_degrees, 0.0f,                                   m_settleDownDuration).setOnUpdate(
			(float val) => 
			{
				shakeTween.setTo(Vector3.right * val);
			}
		).setEase(LeanTweenType.easeOutQuad).setOnComplete(
			() =>
			{
				LeanTween.cancel(m_camera.gameObject);
			}
		);
	}
}
