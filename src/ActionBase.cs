using UnityEngine;

// This operates similarly to an 'abstract' superclass, it is our base for all tools, and we'll get carious ones inheriting from this.

public class ActionBase : MonoBehaviour
{
	/// <summary>
	/// Every hook is empty, so subclasses override only the inputs they handle and the rest do
	/// nothing.
	/// </summary>
	public virtual void BecomeActive (PlayerScript Owner)
	{
	}
	public virtual void BecomeInactive ()
	{
	}
	// What happens when the player primary-fires with this
	public virtual void FirePrimary ()
	{
	}
	public virtual void FireSecondary ()
	{
	}
	public virtual void FireTertiary ()
	{
	}
	public virtual void SelectUp ()
	{
	}
	public virtual void SelectDown ()
	{
	}
}
