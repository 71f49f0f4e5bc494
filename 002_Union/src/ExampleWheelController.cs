/*
 * Spins the rigidbody about its local x axis while the up or down arrow is held, and feeds the
 * resulting spin to a material property of an optional renderer.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
	private Rigidbody m_Rigidbody;

	public float acceleration;
	public Renderer motionVectorRenderer;

	static class Uniforms
	{
		internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
	}

	void Start()
	{
		m_Rigidbody = GetComponent<Rigidbody>();
		m_Rigidbody.maxAngularVelocity = 100f;
	}

	void Update()
	{
		if (Input.GetKey(KeyCode.UpArrow))
		{
			m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
		}
		else if (Input.GetKey(KeyCode.DownArrow))
		{
			m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
		}

		// Scaled and sign-flipped x spin: an angular velocity of -20 rad/s gives 0.2, later
		// clamped to ±0.25.
		float motionAmount = -m_Rigidbody.angularVelocity.x / 100;

		if (motionVectorRenderer)
		{
			motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -.25f, .25f));
		}
	}
}
