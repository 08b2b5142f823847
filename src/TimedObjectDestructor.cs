/*
 * Destroys its GameObject timeOut seconds after Awake, and can first detach the children so they
 * outlive it.
 */
using System;
using UnityEngine;

public class TimedObjectDestructor : MonoBehaviour
{
	public float timeOut = 1;
	public bool detachChildren = false;

	public virtual void Awake ()
	{
		Invoke("DestroyNow", timeOut);
	}

	public virtual void DestroyNow ()
	{
		if (detachChildren)
		{
			transform.DetachChildren();
		}
		UnityEngine.Object.DestroyObject(gameObject);
	}
}
