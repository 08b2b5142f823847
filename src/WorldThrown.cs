/*
 * A projectile that turns to face along its flight until its first collision. It then optionally
 * sticks to what it struck and applies Damage to that object's BasicFunctions component.
 */
using UnityEngine;
using System;
[Serializable]
public class WorldThrown : WorldItem
{
	public bool Hit;
	public bool Stick = true;
	public bool ShouldCol;
	public BasicFunctions.DamageClass Damage;
	private bool Colliding;
	
	public override void Update()
	{
		Vector3 Velocity = rigidbody.velocity;

		if (!Hit && Velocity != Vector3.zero)
		{
			// Slerp clamps its factor at 1, so at 60 fps deltaTime*100 is about 1.67 and the
			// facing snaps straight onto the velocity every frame.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Velocity), Time.deltaTime * 100);

		}
	}
	public virtual void OnCollisionEnter(Collision Col)
	{
		
		
		BasicFunctions Struck = null;
		Colliding = true;
		// Hit limits sticking and damage to the first contact.
		if (!Hit)
		{
			Hit = true;
			if (Stick == true)
			{
				rigidbody.isKinematic = true;
				// Sticking disables physics, moves the projectile 0.3 along its forward direction
				// and parents it to the struck transform so it moves with that transform.
				transform.position = transform.position + (transform.forward * 0.3f);
				transform.parent = Col.transform;
			}
			collider.isTrigger = !ShouldCol;
			
			Struck = (BasicFunctions)Col.gameObject.GetComponent(typeof(BasicFunctions));
			if(Struck != null)Struck.TakeDamage(Damage);

		}
		
	}
	public override void Use(PlayerMechanics User)
	{
		GetPickedUp(User);
	}
}
