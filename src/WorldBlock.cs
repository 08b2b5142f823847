/*
 * A buildable block that serves both as a placement preview and as a structural piece. As a ghost
 * it becomes a slightly shrunken trigger whose overlaps set CanPlace, and Update recolours it
 * every frame to match. Once placed, TraceFaces probes six directions for neighbours and terrain.
 * CheckIntegrity combines those hits with each neighbour's cached Grounded flag, and FindGround
 * then walks outward through the connected blocks in rounds. If no grounded block is reached, the
 * walked blocks and this one die, and each Die schedules CheckIntegrity on its own neighbours, so
 * a collapse can spread.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WorldBlock : WorldItem
{
	/// <summary>
	/// Placement verdict for a ghost. Any overlap with a root not tagged CustomLand clears it in
	/// OnTriggerStay, and any trigger exit sets it again.
	/// </summary>
	[HideInInspector]
	public bool CanPlace = true;
	[HideInInspector]
	public bool isGhost;
	/// <summary>
	/// True when this block itself touched land or terrain at its last CheckIntegrity. Neighbours
	/// read this cached flag without retracing, so a block that has never run CheckIntegrity reads
	/// false.
	/// </summary>
	[HideInInspector]
	public bool Grounded = false;
	/// <summary>
	/// True when CheckIntegrity or FindGround reached a neighbouring block whose Grounded flag is
	/// set.
	/// </summary>
	[HideInInspector]
	public bool HasGround = false;
	private List<GameObject> CollisionList = new List<GameObject>();
	/// <summary>
	/// Working lists for FindGround's walk. GroundLinks is the round being traced, CurrentLinks
	/// collects the next round from their faces, and UsedLinks holds blocks traced in earlier
	/// rounds.
	/// </summary>
	[HideInInspector]
	public List<WorldBlock> GroundLinks = new List<WorldBlock>();
	[HideInInspector]
	public List<WorldBlock> UsedLinks = new List<WorldBlock>();
	[HideInInspector]
	public List<WorldBlock> CurrentLinks = new List<WorldBlock>();
	/// <summary>
	/// Faces[k] casts from the centre outward along one local direction: 0 down, 1 up, 2 left, 3
	/// right, 4 forward, 5 back. InvertedFaces[k] casts the same direction but starts outside the
	/// opposite side and ends at the centre.
	/// </summary>
	[HideInInspector]
	public GameObject[] Faces = new GameObject[6];
	/// <summary>
	/// Only Terrain-layer hits land here, and CheckIntegrity reads them just for grounding, never
	/// as block links.
	/// </summary>
	[HideInInspector]
	public GameObject[] InvertedFaces = new GameObject[6];
	[HideInInspector]
	public GameObject SpecialFace;
	private int BadCatch = 0;
	
	/// <summary>
	/// The rigidbody is woken so trigger stay callbacks keep reporting overlaps. Then this object
	/// and every child renderer get the error or normal ghost material according to CanPlace.
	/// </summary>
	public override void Update()
	{
		if (isGhost)
		{
			rigidbody.WakeUp();
			if (!CanPlace)
			{
				renderer.material = (Material)(Resources.Load("Materials/GhostError", typeof(Material)));
				foreach (Transform g in GetComponentsInChildren(typeof(Transform)))
				{
					if (g.renderer != null){ g.renderer.material = (Material)(Resources.Load("Materials/GhostError", typeof(Material))); }
				}
			}
			else
			{
				renderer.material = (Material)(Resources.Load("Materials/Ghost", typeof(Material)));
				foreach (Transform g in GetComponentsInChildren(typeof(Transform)))
				{

					if (g.renderer != null){ g.renderer.material = (Material)(Resources.Load("Materials/Ghost", typeof(Material))); }
				}
				
			}
		}
	}
	/// <summary>
	/// A block is collected only while PickupCount is positive, which BecomePickup sets after Die;
	/// with a zero count the use is ignored.
	/// </summary>
	public override void Use(PlayerMechanics User)
	{
		if (PickupCount > 0) GetPickedUp(User);
	}
	/// <summary>
	/// Makes a placement preview. The ghost material is applied, this object and all its children
	/// move to layer 2 (Unity's built-in Ignore Raycast layer), and the collider becomes a trigger.
	/// </summary>
	[RPC]
	public virtual void BeGhost()
	{
		renderer.material = (Material)(Resources.Load("Materials/Ghost", typeof(Material)));
		foreach (Transform g in GetComponentsInChildren(typeof(Transform)))
		{
			
			
			if (g.renderer != null){ g.renderer.material = (Material)(Resources.Load("Materials/Ghost", typeof(Material))); }
			g.gameObject.layer = 2;
		}
		gameObject.layer = 2;
		// The box shrinks by 0.01 on each axis so a ghost touching a neighbour face to face does
		// not overlap it; a 1 x 1 x 1 box becomes 0.99 x 0.99 x 0.99.
		Vector3 GhostSize = ((BoxCollider)(GetComponent(typeof(BoxCollider)))).size;
		GhostSize.x = GhostSize.x - 0.01f;
		GhostSize.y = GhostSize.y - 0.01f;
		GhostSize.z = GhostSize.z - 0.01f;
		((BoxCollider)(GetComponent(typeof(BoxCollider)))).size = GhostSize;
		collider.isTrigger = true;
		isGhost = true;
	}
	/// <summary>
	/// Overlapping anything whose root is not tagged CustomLand blocks placement, so a ghost may
	/// rest in land but not in other objects.
	/// </summary>
	[RPC]
	public virtual void OnTriggerStay(Collider other)
	{
		if (isGhost)
		{
			
			if (other.transform.root.gameObject.tag != "CustomLand")
			{
				CanPlace = false;

			}
			
		}
	}
	/// <summary>
	/// A single exit restores CanPlace even if other overlaps remain; the next OnTriggerStay for
	/// those overlaps clears it again.
	/// </summary>
	[RPC]
	public virtual void OnTriggerExit(Collider other)
	{
        if (isGhost)
		{
			CanPlace = true;
        }
	}

	/// <summary>
	/// Faces must be traced before BecomePickup, because tracing a pickup clears them.
	/// </summary>
	[RPC]
	public override void Die()
	{
        Debug.Log("A block has died == == == " + gameObject.name);
        TraceFaces();
        for (int i = 0; i < Faces.Length; i++)
        {
            Debug.Log(i + " = " + Faces[i]);
            // Only neighbours carrying a WorldBlock are rechecked; land and terrain hits are
            // skipped.
            if (Faces[i] != null && Faces[i].GetComponent(typeof(WorldBlock)) != null)
            {
                Debug.Log("Checking Integrity");
                ((WorldBlock)Faces[i].GetComponent(typeof(WorldBlock))).Invoke("CheckIntegrity", 0.1f);
            }
        }
		BecomePickup();
	}
	/// <summary>
	/// Returns at once for pickups, so cascaded calls on a block that already died stop here.
	/// </summary>
	[RPC]
	public virtual void CheckIntegrity()
	{
        if (PickupCount > 0)
        {
            return;
        }
        Debug.Log("CHECK INTEGRITY FOR " + gameObject.name + "====================================================================================");
		BadCatch = 0;
        GroundLinks = new List<WorldBlock>();
        CurrentLinks = new List<WorldBlock>();
        UsedLinks = new List<WorldBlock>();
		Grounded = false;
		HasGround = false;
        TraceFaces();
        // Grounded is set when any face hit has a root tagged CustomLand, any inward terrain hit
        // has such a root, or SpecialFace found terrain. Neighbour blocks gathered here are kept
        // only on the grounded path.
        for (int i = 0; i < Faces.Length; i++)
        {
            if (Faces[i] != null)
            {
                if (Faces[i].transform.root.gameObject.tag == "CustomLand")
                {
                    Grounded = true;
                }
                else if (Faces[i].GetComponent(typeof(WorldBlock)) != null && !GroundLinks.Contains((WorldBlock)(Faces[i].GetComponent(typeof(WorldBlock)))))
                {
                    GroundLinks.Add((WorldBlock)(Faces[i].GetComponent(typeof(WorldBlock))));
                }
            }
        }

        for (int i = 0; i < InvertedFaces.Length; i++)
        {
            if (InvertedFaces[i] != null)
            {
                if (InvertedFaces[i].transform.root.gameObject.tag == "CustomLand")
                {
                    Grounded = true;
                }
            }
        }
		if (SpecialFace != null) Grounded = true;
        Debug.Log("Grounded = " + Grounded);
        // For an ungrounded block, a neighbour already flagged Grounded sets HasGround directly,
        // and the rest seed CurrentLinks as FindGround's first round. Example: a block resting
        // only on a Grounded block B finds ground without any walk.
        if (!Grounded)
        {
            GroundLinks = new List<WorldBlock>();
            CurrentLinks = new List<WorldBlock>();
            UsedLinks = new List<WorldBlock>();
            for (int i = 0; i < Faces.Length; i++)
            {
                Debug.Log("Checking Faces == == " + i);
                if (Faces[i] != null)
                {
                    if (Faces[i].GetComponent(typeof(WorldBlock)) != null)
                    {
                        WorldBlock NewBlock = (WorldBlock)Faces[i].GetComponent(typeof(WorldBlock));
                        Debug.Log("Checking Block " + NewBlock.name + ": Grounded = " + NewBlock.Grounded + ", Has Ground = " + NewBlock.HasGround);
                        if (NewBlock.Grounded)
                        {
                            HasGround = true;
                        }
                        else
                        {
                            CurrentLinks.Add((WorldBlock)(Faces[i].GetComponent(typeof(WorldBlock))));
                        }
                        
                    }
                }
            }
            if (!HasGround) FindGround();
            // When no ground was reached, every block traced during the walk dies first and then
            // this one.
            if (!HasGround)
            {
                for (int i = 0; i < UsedLinks.Count; i++)
                {
                    UsedLinks[i].Die();
                }
                Die();
                Debug.Log("Block Breaks");
            }
            else
            {
                Debug.Log("HasGround = " + HasGround);
                Debug.Log("Found Link to ground!");
            }
        }
        
	}
	/// <summary>
	/// Requires a BoxCollider and a Rigidbody; rays start at the rigidbody's centre of mass
	/// converted to world space. Each reach is half the box size on that axis plus 0.1, so with
	/// size.y 1 the downward ray reaches 0.6, which is 0.1 past the bottom face.
	/// </summary>
	[RPC]
	public virtual void TraceFaces()
	{
		BasicFunctions.TraceObject Hit = null;
		Ray Ray = new Ray();
		float BoxSize = 0;
		// Both arrays and SpecialFace are cleared before the pickup check, so a block that has
		// become a pickup always reports no faces and no neighbour can count it as a link.
		Faces = new GameObject[6];
		InvertedFaces = new GameObject[6];
		SpecialFace = null;
		if (PickupCount > 0) return;
		// These outward rays pass no layer mask, unlike the Terrain-only casts below, which is why
		// CheckIntegrity tests their hits for both blocks and CustomLand.
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass), -transform.up);
		 BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.y / 2) + 0.1f;
		Hit = Trace(Ray.origin, Ray.direction, BoxSize);
		if (Hit != null)
		{
			Faces[0] = Hit.HitObject;
		}
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass), transform.up);
		 BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.y / 2) + 0.1f;
		Hit = Trace(Ray.origin, Ray.direction, BoxSize);
		if (Hit != null)
		{
			Faces[1] = Hit.HitObject;
		}
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass), -transform.right);
		 BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.x / 2) + 0.1f;
		Hit = Trace(Ray.origin, Ray.direction, BoxSize);
		if (Hit != null)
		{
			Faces[2] = Hit.HitObject;
		}
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass), transform.right);
		 BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.x / 2) + 0.1f;
		Hit = Trace(Ray.origin, Ray.direction, BoxSize);
		if (Hit != null)
		{
			Faces[3] = Hit.HitObject;
		}
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass), transform.forward);
		 BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.z / 2) + 0.1f;
		Hit = Trace(Ray.origin, Ray.direction, BoxSize);
		if (Hit != null)
		{
			Faces[4] = Hit.HitObject;
		}
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass), -transform.forward);
		 BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.z / 2) + 0.1f;
		Hit = Trace(Ray.origin, Ray.direction, BoxSize);
		if (Hit != null)
		{
			Faces[5] = Hit.HitObject;
		}
		Debug.Log("DOING THAT TRACE THING NOW =`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`=`");
		// Each inward ray starts BoxSize beyond one side, measured in local space, and travels
		// BoxSize back to the centre on the Terrain layer only, finding terrain surfaces that lie
		// between that point and the centre.
		BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.y / 2) + 0.1f;
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass + new Vector3(0, BoxSize, 0)), -transform.up);
		Hit = Trace(Ray.origin, Ray.direction, BoxSize, 1 << LayerMask.NameToLayer("Terrain"));
		if (Hit != null)
		{
			Debug.Log("WUD I HIT? = " + Hit.HitObject);
			InvertedFaces[0] = Hit.HitObject;
			Debug.Log("Inverted = " + InvertedFaces[0]);
		}
		BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.y / 2) + 0.1f;
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass - new Vector3(0, BoxSize, 0)), transform.up);
		Hit = Trace(Ray.origin, Ray.direction, BoxSize, 1 << LayerMask.NameToLayer("Terrain"));
		if (Hit != null)
		{
			InvertedFaces[1] = Hit.HitObject;
		}
		BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.x / 2) + 0.1f;
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass + new Vector3(BoxSize, 0, 0)), -transform.right);
		Hit = Trace(Ray.origin, Ray.direction, BoxSize, 1 << LayerMask.NameToLayer("Terrain"));
		if (Hit != null)
		{
			InvertedFaces[2] = Hit.HitObject;
		}
		BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.x / 2) + 0.1f;
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass - new Vector3(BoxSize, 0, 0)), transform.right);
		Hit = Trace(Ray.origin, Ray.direction, BoxSize, 1 << LayerMask.NameToLayer("Terrain"));
		if (Hit != null)
		{
			InvertedFaces[3] = Hit.HitObject;
		}
		BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.z / 2) + 0.1f;
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass - new Vector3(0, 0, BoxSize)), transform.forward);
		Hit = Trace(Ray.origin, Ray.direction, BoxSize, 1 << LayerMask.NameToLayer("Terrain"));
		if (Hit != null)
		{
			InvertedFaces[4] = Hit.HitObject;
		}
		BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.z / 2) + 0.1f;
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass + new Vector3(0, 0, BoxSize)), -transform.forward);
		Hit = Trace(Ray.origin, Ray.direction, BoxSize, 1 << LayerMask.NameToLayer("Terrain"));
		if (Hit != null)
		{
			InvertedFaces[5] = Hit.HitObject;
		}
		
		// SpecialFace is the terrain found straight below on this trace, which grounds the block.
		Ray = new Ray(transform.TransformPoint(rigidbody.centerOfMass), -transform.up);
		BoxSize = (((BoxCollider)(GetComponent(typeof(BoxCollider)))).size.y / 2) + 0.1f;
		Hit = Trace(Ray.origin, Ray.direction, BoxSize, 1 << LayerMask.NameToLayer("Terrain"));
		if (Hit != null)
		{
			SpecialFace = Hit.HitObject;
		}
        
	}
	/// <summary>
	/// Each call walks one round outward. The previous round moves into UsedLinks, CurrentLinks
	/// becomes the round to trace, and each of those blocks is retraced so its Faces are current.
	/// On the first call GroundLinks is empty, so only the direct neighbours are traced.
	/// </summary>
	public virtual void FindGround()
	{
        Debug.Log("BEGINING FINDGROUND === === ===");
		for (int i = 0; i < GroundLinks.Count; i++)
		{
			if (!UsedLinks.Contains(GroundLinks[i])) UsedLinks.Add(GroundLinks[i]);
		}
		GroundLinks = new List<WorldBlock>();
		for (int i = 0; i < CurrentLinks.Count; i++)
		{
			GroundLinks.Add(CurrentLinks[i]);
		}
		CurrentLinks = new List<WorldBlock>();
		// Blocks of the current round are not yet in UsedLinks, so adjacent ones can be collected
		// again, but they join UsedLinks next round, so each later round only reaches untraced
		// blocks.
		for (int i = 0; i < GroundLinks.Count; i++)
		{
			GroundLinks[i].TraceFaces();
			for (int j = 0; j < GroundLinks[i].Faces.Length; j++)
			{
				if (GroundLinks[i].Faces[j] != null && GroundLinks[i].Faces[j].GetComponent(typeof(WorldBlock)) != null && !UsedLinks.Contains((WorldBlock)GroundLinks[i].Faces[j].GetComponent(typeof(WorldBlock))))
				{
                    CurrentLinks.Add((WorldBlock)GroundLinks[i].Faces[j].GetComponent(typeof(WorldBlock)));//only adds new links
				}
			}
		}
		// An empty round means the connected blocks ran out without ground, so HasGround stays
		// false and CheckIntegrity collapses them.
		if (CurrentLinks.Count == 0) return;
		// Only the cached Grounded flag is read; retracing refreshes Faces but not Grounded.
		for (int i = 0; i < CurrentLinks.Count; i++) if (CurrentLinks[i].Grounded) { HasGround = true; return; }
		//Itterate over current tree
		FindGround();
	}
}
