/*
 * Turns the object toward the target each LateUpdate. When smooth is on it slerps by damping times
 * deltaTime, otherwise it snaps. Start freezes any rigidbody rotation so physics does not turn it
 * back.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Look At")]
public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
	public float damping = 6;
	public bool smooth = true;

	public virtual void LateUpdate ()
	{
		if (target != null)
		{
			if (smooth)
			{
				Quaternion Rotation = Quaternion.LookRotation(target.position-transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation, Rotation, Time.deltaTime*damping);
			}
			else
			{
				transform.LookAt(target);
			}
		}
	}

	public virtual void Start ()
	{
		if (rigidbody != null)
		{
			rigidbody.freezeRotation = true;
		}
	}
}
