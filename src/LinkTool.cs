/*
 * Links interactable items in two steps. Primary use stores a hit object that carries an ItemBase
 * with an InteractScript. Alternate use on another ItemBase toggles the stored object in that
 * target's Links: it removes the object and clears the store if it is already there, otherwise it
 * appends it. Both uses need a ToolScript on this object and pass a range check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LinkTool : SpecialTool
{
	public float LinkDistance = 5;
	GameObject StoredLink;
	GameObject LastUsed;

	public override void UseTool (GameObject User, GameObject HitObject, Vector3 HitLoc, Vector3 HitNormal)
	{
		ToolScript ThisToolScript = (ToolScript)gameObject.GetComponent(typeof(ToolScript));
		if (HitObject == null) return;
		float Dif = Vector3.Distance(User.transform.position, HitObject.transform.position);
		// Range is measured between the two transform positions, not to the hit point.
		if (Dif <= ThisToolScript.Range)
		{
			// Now we check if we hit an interactable object, if no, cancel
			if (HitObject.GetComponent(typeof(ItemBase)) != null && ((ItemBase)HitObject.GetComponent(typeof(ItemBase))).InteractScript != null)
			{
				StoredLink = HitObject;
				Debug.Log("Stored A link");
			}
		}
	}

	public override void UseAltTool (GameObject User, GameObject HitObject, Vector3 HitLoc, Vector3 HitNormal)
	{
		ToolScript ThisToolScript = (ToolScript)gameObject.GetComponent(typeof(ToolScript));
		ItemBase Base = null;
		List<GameObject> Links = new List<GameObject>();
		if (HitObject == null) return;
		float Dif = Vector3.Distance(User.transform.position, HitObject.transform.position);
		if (Dif <= ThisToolScript.Range)
		{
			if (HitObject != null)
			{
				Base = (ItemBase)(HitObject.GetComponent(typeof(ItemBase)));
				if (Base != null)
				{
					Links = Base.Links;
					// We should link!
					if (StoredLink != null)
					{
						LastUsed = null;
						for (int i = 0; i < Links.Count; i++)
						{
							if (Links[i] == StoredLink)
							{
								// Returning right after RemoveAt avoids walking indices that have
								// just shifted, so using it a second time on the same target
								// undoes the link.
								Links.RemoveAt(i);
								StoredLink = null;
								return;
							}
						}

						// The stored link is kept after adding, so one source can be linked to
						// several targets in turn.
						Links.Add(StoredLink);
					}
					// Otherwise, this is the "multi-link" section
					else
					{
						LastUsed = HitObject;
					}
				}
			}
		}
	}
}
