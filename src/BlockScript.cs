/*
 * Models a building block that must stay linked to land, and that can also act as its own
 * placement ghost. A block is supported when it is Grounded by touching an object whose root is
 * tagged CustomLand, or when a chain of touching blocks leads to one that is. CheckIntegrity finds
 * neighbours with six short raycasts, then spreads outward through GroundLinks until it meets a
 * grounded block or finds no new one, and in that case breaks the block through ItemBase.GetHit.
 * Breaking calls RemoveBlock, which makes each neighbour run its own check, so a collapse spreads
 * block by block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BlockScript : ActionBase
{
    public Boolean PreciseFlat;
    public Boolean PreciseVert;
    public float MyWeight;
    public float TotalWeight;
    public float MaxStress;
    public Transform DebugSphere;
    [HideInInspector]
    public Boolean GhostHit;
    [HideInInspector]
    public Boolean IsGhost;
    GameObject HitObject;
    Vector3 HitLoc;
    Vector3 HitNormal;
    BlockScript[] HitAll;
    GameObject GroundObject;
    /// <summary>
    /// Within this class only OnTriggerStay writes this flag, and it only ever sets it to true.
    /// </summary>
    [HideInInspector]
    public Boolean Grounded;
    /// <summary>
    /// Blocks reached so far while looking for support, starting with direct neighbours; it only
    /// grows during a check and holds no nulls from AddToList.
    /// </summary>
    [HideInInspector]
    public List<BlockScript> GroundLinks;
    public List<BlockScript> UsedLinks;
    public List<BlockScript> TouchingFaces;
    float Compresson;
    float Tension;
    float ShearRight;
    float ShearLeft;
    float ShearForward;
    float ShearBack;
    /// <summary>
    /// Counts checks made this frame; CheckIntegrity runs only while this is 0, and Update puts it
    /// back to 0 every frame.
    /// </summary>
    public int Checked;
    /// <summary>
    /// Set once by RemoveBlock, so a block tells its neighbours at most once.
    /// </summary>
    public Boolean Dead;
    Boolean IsActive;
    GameObject PlayerHitObject;
    Vector3 PlayerHitLoc;
    Vector3 PlayerHitNormal;
    PlayerScript MyOwner;
    public Material GhostMat;
    public Material GhostError;
    public Material GhostNode;
    public Transform PivotTemplate;
    public float BuildDistance;
    Quaternion BuildRot;
    GameObject Pivot;
    Boolean CanPlaceBlock;
    int DebugName;
    public BlockScript()
    {
        MyWeight = 10;
        TotalWeight = 10;
        MaxStress = 30;

        GroundLinks = new List<BlockScript>();
        UsedLinks = new List<BlockScript>();
        TouchingFaces = new List<BlockScript>(6);


        BuildDistance = 10;
        CanPlaceBlock = true;

        DebugName = 5;
    }

    /// <summary>
    /// Allows one CheckIntegrity per block per frame; a second call in the same frame does nothing.
    /// </summary>
    public virtual void Update()
    {
        Checked = 0;
    }

    /// <summary>
    /// Any overlap with land marks the block Grounded, and any other overlap marks the ghost as
    /// blocked.
    /// </summary>
    public virtual void OnTriggerStay(Collider other)
    {
        if (other.transform.root.gameObject.tag == ("CustomLand"))
        {
            this.Grounded = true;
        }
        else
        {
            this.GhostHit = true;
        }
    }

    /// <summary>
    /// Clears GhostHit whenever any collider leaves, even if other colliders still overlap.
    /// </summary>
    public virtual void OnTriggerExit(Collider other)
    {
        GhostHit = false;
    }

    /// <summary>
    /// Deals damage equal to the current Health, taking it to 0. When the ItemBase can be hurt and
    /// can die, GetHit then calls RemoveBlock and removes or drops the object. The reason text goes
    /// nowhere.
    /// </summary>
    public virtual void BreakBlock(String reason)
    {
        ((ItemBase)this.GetComponent(typeof(ItemBase))).GetHit(((ItemBase)this.GetComponent(typeof(ItemBase))).Health, DamageType.None);
    }

    /// <summary>
    /// A block that already touches land needs no search.
    /// </summary>
    public virtual void OnSpawn()
    {
        if (!Grounded)
        {
            CheckIntegrity();
        }
    }

    /// <summary>
    /// Starts a new search from scratch: the old links are cleared, direct neighbours are added,
    /// and the flood toward ground begins.
    /// </summary>
    public virtual void CheckIntegrity()
    {
        if (Checked == 0)
        {
            GroundLinks.Clear();
            GetFaces();
            GetGround();
            Checked++;
        }
    }

    /// <summary>
    /// Rebuilds TouchingFaces from the six raycasts in TraceAll, so it holds only the neighbours
    /// that carry a BlockScript.
    /// </summary>
    public virtual void GetFaces()
    {
        TouchingFaces.Clear();
        TraceAll();
        for (int i = 0;i < HitAll.Length;i++)
        {
            if (HitAll[i] != null)
            {
                TouchingFaces.Add(HitAll[i]);
            }
        }
        // Adds to this block's own GroundLinks. When ExpandSearch calls this on a linked block,
        // that block's GroundLinks grows too.
        AddToList(TouchingFaces, GroundLinks);
    }

    public virtual void GetGround()
    {
        if (!Grounded)
        {
            // Returns as soon as any linked block is grounded. RemoveAt inside the loop shifts the
            // next entry into index i, so i steps back to check that entry too.
            for (int i = 0; i < GroundLinks.Count; i++)
            {
                if (GroundLinks[i] != null)
                {
                    if (GroundLinks[i].Grounded)
                    {
                        return;
                    }
                }
                else
                {
                    GroundLinks.RemoveAt(i);
                    i--;
                }
            }
            
            // Reached only when no linked block is grounded.
            ExpandSearch();
        }

    }

    /// <summary>
    /// The loop reads Count on every pass, so blocks added during the loop are expanded in the same
    /// pass. The first call therefore reaches every block joined to the start. After that,
    /// GetGround either finds a grounded block or calls this again, that call adds nothing, and the
    /// block breaks. Example: the chain A-B-C with no land is all added in one pass, and the next
    /// pass returns 0.
    /// </summary>
    public virtual void ExpandSearch()
    {
        int Expansions = 0;
        for (int i = 0; i < GroundLinks.Count; i++)
        {
            // Raycasts again from the linked block's current position, so the search sees where
            // blocks are now.
            GroundLinks[i].GetFaces();
            Expansions += AddToList(GroundLinks[i].TouchingFaces, GroundLinks);
        }
        // Recursion ends because each call must add at least one block it has not seen before.
        if (Expansions > 0)
        {
            GetGround();
        }
        else
        {
            BreakBlock("Could not find ground");
        }
    }

    /// <summary>
    /// Appends the entries of ListToAdd that are not null and not already in MyList, and returns
    /// how many it added. Example: {A, null, B} into {A} adds only B and returns 1. Each Contains
    /// call scans the whole list, so the cost grows with the square of the list's size.
    /// </summary>
    public virtual int AddToList(List<BlockScript> ListToAdd, List<BlockScript> MyList)
    {
        int Added = 0;
        for (int i = 0; i < ListToAdd.Count; i++)
        {
            if(!MyList.Contains(ListToAdd[i]) && ListToAdd[i] != null)
            {
                MyList.Add(ListToAdd[i]);
                Added++;
            }
        }
        return Added;
    }

    /// <summary>
    /// Removes null entries in place. The index steps back after each RemoveAt, so the entry moved
    /// into that slot is still checked.
    /// </summary>
    public virtual void CleanList(List<BlockScript> MyList)
    {
        for (int i = 0; i < MyList.Count; i++)
        {
            if (MyList[i] == null)
            {
                MyList[i] = null;
                MyList.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Neighbours are found before the object goes away. Each neighbour then checks whether it is
    /// still supported without this block.
    /// </summary>
    public virtual void RemoveBlock()
    {
        if (!Dead)
        {
            Dead = true;
            TraceAll();
            for (int i = 0; i < HitAll.Length; i++)
            {
                if (HitAll[i] != null)
                {
                    // Calls the method by its string name, so renaming CheckIntegrity breaks this
                    // call without any compiler error. The 0.1 s delay makes the neighbour's check
                    // run on a later frame, after its Checked counter has been reset and after the
                    // Destroy in GetHit has taken effect.
                    HitAll[i].Invoke("CheckIntegrity", 0.1f);
                }
            }
        }
    }

    /// <summary>
    /// Casts one ray of limited length. On a hit it stores the object, point and normal. On a miss
    /// only HitObject is cleared, so HitLoc and HitNormal keep their old values.
    /// </summary>
    public virtual void Trace(Vector3 StartPos, Vector3 Direction, float Distance)
    {
        Redirect hitRedirect = null;
        Ray ray = new Ray(StartPos, Direction);

        RaycastHit hit = new RaycastHit();
        // Cleared first, so callers can treat null as a miss.
        this.HitObject = null;
        Debug.DrawLine(ray.origin, ray.GetPoint(Distance), Color.red, 5);
        if (Physics.Raycast(ray.origin, ray.direction, out hit, Distance))
        {
            this.HitObject = hit.collider.gameObject;
            this.HitLoc = hit.point;
            this.HitNormal = hit.normal;
            hitRedirect = (Redirect)HitObject.GetComponent(typeof(Redirect));

            // A Redirect component sends the hit on to another object, usually the one that owns
            // the collider that was hit.
            if (hitRedirect != null)
            {
                this.HitObject = hitRedirect.DirectTo;
            }

        }
    }

    /// <summary>
    /// Fills HitAll in the fixed order down, up, left, right, forward, back, along the block's own
    /// axes. A slot stays null on a miss, or when the hit object has no BlockScript.
    /// </summary>
    public virtual void TraceAll()
    {
        HitAll = new BlockScript[6];
        // Each ray reaches half the collider's size on that axis plus 0.1. Example: size y 1 gives
        // a reach of 0.6 from the centre, which finds a block whose face sits within 0.1 of this
        // block's face.
        Trace(((Rigidbody)this.GetComponent(typeof(Rigidbody))).position, -this.transform.up, ((BoxCollider)this.GetComponent(typeof(BoxCollider))).size.y / 2 + .1f);
        //down
        if (HitObject != null)
        { HitAll[0] = (BlockScript)HitObject.GetComponent(typeof(BlockScript)); }
        Trace(((Rigidbody)this.GetComponent(typeof(Rigidbody))).position, this.transform.up, ((BoxCollider)this.GetComponent(typeof(BoxCollider))).size.y / 2 + .1f);
        //up
        if (HitObject != null)
        { HitAll[1] = (BlockScript)HitObject.GetComponent(typeof(BlockScript)); }

        Trace(((Rigidbody)this.GetComponent(typeof(Rigidbody))).position, -this.transform.right, ((BoxCollider)this.GetComponent(typeof(BoxCollider))).size.x / 2 + .1f);
        //left
        if (HitObject != null)
        { HitAll[2] = (BlockScript)HitObject.GetComponent(typeof(BlockScript)); }
        Trace(((Rigidbody)this.GetComponent(typeof(Rigidbody))).position, this.transform.right, ((BoxCollider)this.GetComponent(typeof(BoxCollider))).size.x / 2 + .1f);
        //right
        if (HitObject != null)
        { HitAll[3] = (BlockScript)HitObject.GetComponent(typeof(BlockScript)); }

        Trace(((Rigidbody)this.GetComponent(typeof(Rigidbody))).position, this.transform.forward, ((BoxCollider)this.GetComponent(typeof(BoxCollider))).size.z / 2 + .1f);
        //forward
        if (HitObject != null)
        { HitAll[4] = (BlockScript)HitObject.GetComponent(typeof(BlockScript)); }
        Trace(((Rigidbody)this.GetComponent(typeof(Rigidbody))).position, -this.transform.forward, ((BoxCollider)this.GetComponent(typeof(BoxCollider))).size.z / 2 + .1f);
        //backward
        if (HitObject != null)
        { HitAll[5] = (BlockScript)HitObject.GetComponent(typeof(BlockScript)); }
    }

    public virtual void TraceGround(Vector3 StartPos, Vector3 Direction, float Distance)
    {
        Debug.Log("OrangeJuice");
        LayerMask myMask = 0x100; //ground
        Ray ray = new Ray(StartPos, Direction);

        RaycastHit hit = new RaycastHit();
        Debug.DrawLine(ray.origin, ray.GetPoint(Distance), Color.blue, 5);
        if (Physics.Raycast(ray.origin, ray.direction, out hit, Distance, myMask.value))
        {
            this.GroundObject = hit.collider.gameObject;
        }
    }

    /// <summary>
    /// Places the ghost by snapping the camera's aim point to a grid. It then turns this object and
    /// its children into shrunken, trigger-only ghosts on the raycast-ignoring layer, and spawns a
    /// pivot marker at the snapped spot.
    /// </summary>
    public override void BecomeActive(PlayerScript Owner)
    {

        Vector3 BuildPos = new Vector3();
        Vector3 BuildTurn = new Vector3();
        BuildTurn.y = 90;
        Debug.Log("BecomeingActive");
        CameraTrace();
        // While Secondary is held, the point moves one block-size back against the normal, into
        // the block that was hit. Example: a hit at (3, 1.5, 2) with normal (0, 1, 0) and size (1,
        // 1, 1) moves to (3, 0.5, 2).
        if (Input.GetAxis("Secondary") != 0)
        {
            PlayerHitLoc = PlayerHitLoc - Vector3.Scale(PlayerHitNormal, ((BoxCollider)this.GetComponent(typeof(BoxCollider))).size);
        }
        // The 0.1 push along the normal moves the point off the surface, toward the side where the
        // block will go, before rounding to whole units. Example: a hit at (2.3, 0.5, 4.7) with an
        // upward normal gives (2, 1, 5).
        BuildPos.x = Mathf.Round(PlayerHitLoc.x + (PlayerHitNormal.x * .1f));
        BuildPos.y    = Mathf.Round(PlayerHitLoc.y + (PlayerHitNormal.y * .1f));
        BuildPos.z  = Mathf.Round(PlayerHitLoc.z + (PlayerHitNormal.z * .1f));
        // Snaps to half units instead by doubling, rounding and halving. Example: x 2.3 becomes
        // 4.6, rounds to 5 and ends at 2.5, while z 4.7 ends at 4.5.
        if (PreciseFlat)
        {
            BuildPos.x = Mathf.Round((PlayerHitLoc.x + (PlayerHitNormal.x * .1f))*2.0f)/2.0f;
            BuildPos.z = Mathf.Round((PlayerHitLoc.z + (PlayerHitNormal.z * .1f))*2.0f)/2.0f;
        }
        if (PreciseVert)
        {
            BuildPos.y = Mathf.Round((PlayerHitLoc.y + (PlayerHitNormal.y * .1f))*2.0f)/2.0f;
        }
        // Turns the ghost about its up axis by -0.09 degrees for each full unit of the Select axis
        // (90 / 1000), and keeps the result as the rotation for the pivot.
        if(Input.GetAxis("Select") != 0)
        {
            this.transform.Rotate(BuildTurn * Input.GetAxis("Select") / 1000 * -1);
            this.BuildRot = this.transform.rotation;
        }
        IsGhost = true;
        // Layer 2 is Unity's built-in Ignore Raycast layer, so the camera ray passes through the
        // ghost.
        this.gameObject.layer = 2;
        // Takes 0.01 off each axis, so a ghost that sits flush against its neighbours does not
        // reach into them.
        Vector3 GhostSize = ((BoxCollider)this.GetComponent(typeof(BoxCollider))).size;
        GhostSize.x -= .01f;
        GhostSize.y -= .01f;
        GhostSize.z -= .01f;
        ((BoxCollider)this.GetComponent(typeof(BoxCollider))).size = GhostSize;
        ((BoxCollider)this.GetComponent(typeof(BoxCollider))).isTrigger = true;
        this.gameObject.tag = "Ghost";
        this.gameObject.renderer.material = GhostMat;
        // GetComponentsInChildren includes this object's own Transform, which is skipped so the
        // root is shrunk only once. Every child must have a BoxCollider and a renderer, or the
        // cast fails on null.
        foreach (Transform Child in this.GetComponentsInChildren(typeof(Transform)))
        {
            if (Child == this.transform) continue;
            Child.gameObject.layer = 2;
            Vector3 ChildSize = ((BoxCollider)Child.gameObject.GetComponent(typeof(BoxCollider))).size;
            ChildSize.x -= .01f;
            ChildSize.y -= .01f;
            ChildSize.z -= .01f;
            ((BoxCollider)Child.gameObject.GetComponent(typeof(BoxCollider))).size = ChildSize;
            ((BoxCollider)Child.gameObject.GetComponent(typeof(BoxCollider))).isTrigger = true;
            Child.gameObject.tag = "Ghost";
            Child.gameObject.renderer.material = GhostMat;




        }
        // Spawned with this.BuildRot, which changes only after a Select input.
        Pivot = ((Transform)Instantiate(PivotTemplate, BuildPos, this.BuildRot)).gameObject;
        Pivot.tag = "Ghost";
    }

    /// <summary>
    /// Removes the pivot marker and the ghost object itself.
    /// </summary>
    public override void BecomeInactive()
    {
        Debug.Log("Deactivateing");
        Destroy(Pivot);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// This block has no fire or select actions of its own.
    /// </summary>
    public override void FirePrimary()
    {
    }

    public override void FireSecondary()
    {
    }

    public override void FireTertiary()
    {
    }

    public override void SelectUp()
    {
    }

    public override void SelectDown()
    {
    }

    /// <summary>
    /// Casts an unlimited ray from the centre of the screen through the main camera. On a miss the
    /// earlier PlayerHit values are kept.
    /// </summary>
    public virtual void CameraTrace()
    {

        Redirect hitRedirect = null;
        Vector2 ScreenPos = new Vector2();
        ScreenPos.x = Screen.width / 2;
        ScreenPos.y = Screen.height / 2;
        Ray ray = Camera.main.ScreenPointToRay(ScreenPos);

        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(ray.origin, ray.direction, out hit))
        {
            this.PlayerHitObject = hit.collider.gameObject;
            this.PlayerHitLoc = hit.point;
            this.PlayerHitNormal = hit.normal;
            hitRedirect = (Redirect)PlayerHitObject.GetComponent(typeof(Redirect));

            if (hitRedirect != null)
            {
                this.PlayerHitObject = hitRedirect.DirectTo;
            }

        }
    }
}
