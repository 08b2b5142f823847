/*
 * Keeps a health value for a game object, takes damage reduced per damage type by its resistances,
 * caps healing at MaxHealth, and offers raycast helpers. Each helper returns a hit record, or null
 * on a miss, and follows a Redirect on the hit object to the object it names. Subclasses replace
 * Die and the empty Start, Update and Use hooks.
 */
using System;
using UnityEngine;

public class BasicFunctions : MonoBehaviour
{
	public float Health = 100;
	public float MaxHealth = 100;
	public bool CanDie = true;
	public bool CanHurt = true;
	public Transform ImpactFX;
	public AudioClip ImpactSFX;
	public DamageClass Resistances;

	public virtual void Start ()
	{
	}

	public virtual void Update ()
	{
	}

	public virtual void Use (PlayerMechanics User)
	{
	}

	/// <summary>
	/// Each typed amount has its resistance subtracted and is floored at zero before summing, so
	/// high resistance never heals, while None bypasses resistances. For example, Blunt 10 against
	/// resistance 4 adds 6, and Heat 3 against resistance 5 adds 0.
	/// </summary>
	public virtual void TakeDamage (DamageClass Damage)
	{
		float FinalDamage = 0;
		if (CanHurt)
		{
			FinalDamage += NegateZero(Damage.Blunt - Resistances.Blunt);
			FinalDamage += NegateZero(Damage.Sharp - Resistances.Sharp);
			FinalDamage += NegateZero(Damage.Piercing - Resistances.Piercing);
			FinalDamage += NegateZero(Damage.Heat - Resistances.Heat);
			FinalDamage += NegateZero(Damage.Cold - Resistances.Cold);
			FinalDamage += Damage.None;
			Health -= FinalDamage;
			// The negated test fires at zero or below, and also when Health is NaN.
			if (CanDie && !(Health > 0))
			{
				Die();
			}
		}
	}

	public virtual void Heal (float Amount)
	{
		Health += Amount;
		if (!(Health <= MaxHealth))
		{
			Health = MaxHealth;
		}
	}

	public virtual void Die ()
	{
		Debug.Log(gameObject + " Has died but no death code has been set!");
	}

	public virtual float NegateZero (float InValue)
	{
		return InValue >= 0 ? InValue : 0;
	}

	/// <summary>
	/// Callers must check for null before reading the result, since a miss returns null instead of
	/// an empty record.
	/// </summary>
	public virtual TraceObject Trace (Vector3 Start, Vector3 Direction, float Length)
	{
		Redirect ScriptRef = null;
		TraceObject Result = new TraceObject();
		RaycastHit CastHit = new RaycastHit();
		if (Physics.Raycast(Start, Direction, out CastHit, Length))
		{
			Result.HitObject = CastHit.collider.gameObject;
			Result.HitLoc = CastHit.point;
			Result.HitNormal = CastHit.normal;
			// We'll convert to a redirection, cause sometimes you have interactscripts in components, etc.
			ScriptRef = (Redirect)(Result.HitObject.GetComponent(typeof(Redirect)));
			if (ScriptRef != null)
			{
				Result.HitObject = ScriptRef.DirectTo;
			}
			return Result;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Same as the overload above, but only colliders on layers included in Mask can be hit.
	/// </summary>
	public virtual TraceObject Trace (Vector3 Start, Vector3 Direction, float Length, LayerMask Mask)
	{
		Redirect ScriptRef = null;
		TraceObject Result = new TraceObject();
		RaycastHit CastHit = new RaycastHit();
		if (Physics.Raycast(Start, Direction, out CastHit, Length, Mask.value))
		{
			Result.HitObject = CastHit.collider.gameObject;
			Result.HitLoc = CastHit.point;
			Result.HitNormal = CastHit.normal;
			// We'll convert to a redirection, cause sometimes you have interactscripts in components, etc.
			ScriptRef = (Redirect)(Result.HitObject.GetComponent(typeof(Redirect)));
			if (ScriptRef != null)
			{
				Result.HitObject = ScriptRef.DirectTo;
			}
			return Result;
		}
		else
		{
			return null;
		}
	}
	[Serializable]
	public class TraceObject
	{
		public GameObject HitObject;
		public Vector3 HitNormal;
		public Vector3 HitLoc;
	}

	/// <summary>
	/// The same shape serves both as incoming damage and as resistances, which lets TakeDamage
	/// subtract one from the other field by field.
	/// </summary>
	[Serializable]
	public class DamageClass
	{
		public float Blunt;
		public float Sharp;
		public float Piercing;
		public float Heat;
		public float Cold;
		public float None;
	}
}
