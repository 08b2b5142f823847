/*
 * Every LateUpdate, places the object distance behind the target along an eased yaw, eases its
 * height toward the target's height plus height, and then faces the target.
 */
using UnityEngine;

// Smooth follow script attached to camera
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10;
	public float height = 5;
// Damping for height.
	public float heightDamping = 2;
// Damping for rotation.
	public float rotationDamping = 3;

	public virtual void LateUpdate ()
	{
		if (!target)
		{
			return;
		}
		float WantedRotationAngle = target.eulerAngles.y;
		float WantedHeight = target.position.y + height;
		float CurrentRotationAngle = transform.eulerAngles.y;
		float CurrentHeight = transform.position.y;
		// The blend factor is damping times deltaTime. At rotationDamping 3 and 60 fps that is
		// 0.05, so each frame closes 5% of the gap. LerpAngle takes the short way around 360.
		CurrentRotationAngle = Mathf.LerpAngle(CurrentRotationAngle, WantedRotationAngle, rotationDamping * Time.deltaTime);
		CurrentHeight = Mathf.Lerp(CurrentHeight, WantedHeight, heightDamping * Time.deltaTime);
		Quaternion CurrentRotation = Quaternion.Euler(0, CurrentRotationAngle, 0);
		transform.position = target.position;
		transform.position -= CurrentRotation * Vector3.forward * distance;
		Vector3 Position = transform.position;
		// Height is set after the horizontal placement, so only y follows the eased height.
		Position.y = CurrentHeight;
		transform.position = Position;
		transform.LookAt(target);
	}
}
