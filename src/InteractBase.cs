using UnityEngine;

// This is an empty interact script, the base for everything that reacts when an item is used.
public class InteractBase : MonoBehaviour
{
	/// <summary>
	/// Subclasses override this. The base version only logs which object was activated and by
	/// whom.
	/// </summary>
	public virtual void Activate (GameObject User)
	{
		Debug.Log(gameObject.name + " was activated by " + User.name);
	}
}
