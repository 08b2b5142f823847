/*
 * Rotates the transform from mouse input. MouseXAndY adds Mouse X to the local yaw and pitches by
 * the clamped rotationY, MouseX only yaws, and MouseY only pitches.
 */
using UnityEngine;
[System.Serializable]
public class SurvivorMouse : MonoBehaviour {
	[System.Serializable]
	public enum RotationAxes {
		MouseXAndY,
		MouseX,
		MouseY
	}
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15F;
	public float sensitivityY = 15F;

	public float minimumX = - 360F;
	public float maximumX = 360F;

	public float minimumY = - 60F;
	public float maximumY = 60F;

	public float rotationY = 0F;

	public virtual void Update () {
		if (axes == RotationAxes.MouseXAndY) {
			float Rotate = transform.localEulerAngles.y + Input.GetAxis ("Mouse X") * sensitivityX;
			
			rotationY += Input.GetAxis ("Mouse Y") * sensitivityY;
			// For example, with sensitivity 15 and limits of plus or minus 60, four frames of
			// Mouse Y at 1 reach 60, and further upward movement leaves it at 60.
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			// Pitch is applied as -rotationY, so moving the mouse up gives a positive rotationY,
			// which tilts the view upward.
			transform.localEulerAngles = new Vector3 (-rotationY,Rotate, 0);
		}
		else if (axes == RotationAxes.MouseX) {
			transform.Rotate (0, Input.GetAxis ("Mouse X") * sensitivityX, 0);
		}
		else {
			rotationY += Input.GetAxis ("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
		
			transform.localEulerAngles = new Vector3 (-rotationY,transform.localEulerAngles.y, 0);
		}
	}

	public virtual void Start () {
		// Make the rigid body not change rotation
		if (rigidbody)
			rigidbody.freezeRotation = true;
	}
}
