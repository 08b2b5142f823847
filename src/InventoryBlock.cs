/*
 * Places blocks from the active inventory slot. While the item is active, Update moves a networked
 * ghost to the snapped aim point with PosGhost and reads the ghost's WorldBlock.CanPlace. On a
 * fresh press of Primary it spawns the real block over the network at the ghost's pose, runs the
 * block's integrity check, plays a sound and takes one item from the slot. Active and Inactive
 * create and remove the ghost and its pivot marker. PosGhost also rebuilds them if they are
 * missing.
 */
using System;
using UnityEngine;

[Serializable]
public class InventoryBlock : InventoryItem
{
    public Transform Ghost;
    public Transform Pivot;
    public Boolean Fired;
    public Boolean CanPlace;
    public Boolean PreciseFlat;
    public Boolean PreciseVert;
    public InventoryBlock()
    {
        CanPlace = true;
    }
    
    public override void Update()
    {
        if (isActive)
        {
            // Placement is allowed only when the camera ray hit something and the ghost itself
            // reports that it can be placed.
            if (this.PosGhost())
            {
                this.CanPlace = ((WorldBlock)this.Ghost.GetComponent(typeof(WorldBlock))).CanPlace;
            }
            else
            {
                this.CanPlace = false;
            }
            // Fired makes one press place one block. The flag clears only after Primary returns to
            // exactly 0, and an axis only partly pressed never places.
            if (!Fired && CanPlace && Input.GetAxis("Primary") == 1)
            {
                ((WorldBlock)((Transform)Network.Instantiate(MyWorldItem, Ghost.position, Ghost.rotation, 0)).GetComponent(typeof(WorldBlock))).CheckIntegrity();
                // Uses the ghost's own impact sound, or falls back to a stone sound loaded from
                // Resources.
                if (((BasicFunctions)Ghost.GetComponent(typeof(BasicFunctions))).ImpactSFX != null)
                {
                    AudioSource.PlayClipAtPoint(((BasicFunctions)Ghost.GetComponent(typeof(BasicFunctions))).ImpactSFX, this.transform.position);
                }
                else
                {
                    AudioSource.PlayClipAtPoint((AudioClip)Resources.Load("Sounds/StoneBlock", typeof(AudioClip)), this.transform.position);
                }
                // When this is the slot's last item, Inactive runs first and removes the ghost and
                // pivot, then the slot's Remove runs.
                if (Owner.QuickBar[Owner.Active].Count == 1)
                {
                    Inactive();
                }
                Owner.QuickBar[Owner.Active].Remove();
                Fired = true;
            }
            else if (Input.GetAxis("Primary") == 0)
            {
                Fired = false;
            }
            // Put back every frame; PosGhost and the ghost decide it again on the next frame.
            CanPlace = true;
        }
    }
    [RPC]
    public override void Active()
    {
        base.Active();
        
        // The ghost is a full network copy of the world item, switched into ghost mode.
        this.Ghost = (Transform)Network.Instantiate(MyWorldItem, this.transform.position, Quaternion.identity, 0);
        ((WorldBlock)this.Ghost.GetComponent(typeof(WorldBlock))).BeGhost();
        Pivot = (Transform)Network.Instantiate(Resources.Load("Pivot", typeof(Transform)), this.transform.position, this.transform.rotation, 0);
        
    }
    public override void Inactive()
    {
        base.Inactive();
        if (this.Ghost != null)
        {
            Network.Destroy(Ghost.gameObject);
        }
        if (this.Pivot != null)
        {
            Network.Destroy(Pivot.gameObject);
        }
    }
    /// <summary>
    /// Snaps the ghost to the aim point in the same way as BlockScript.BecomeActive, with a shift
    /// into the hit block while Secondary is held and half-unit snapping when the Precise flags are
    /// set. It returns false when the ray hit nothing, in which case the ghost still moves but is
    /// hidden.
    /// </summary>
    public virtual Boolean PosGhost()
    {
        Vector3 BuildPos = new Vector3();
        Vector3 BuildTurn = new Vector3();
        BuildTurn.y = 90;
        BasicFunctions.TraceObject HitBlock = Owner.CameraTrace(Owner.PlaceRange);

        if (Ghost == null)
        {
            Ghost = (Transform)Network.Instantiate(MyWorldItem, this.transform.position, Quaternion.identity, 0);
            ((WorldBlock)this.Ghost.GetComponent(typeof(WorldBlock))).BeGhost();
            Pivot = (Transform)Network.Instantiate(Resources.Load("Pivot", typeof(Transform)), this.transform.position, this.transform.rotation, 0);
        }
        if (Input.GetAxis("Secondary") != 0)
        {
            HitBlock.HitLoc = HitBlock.HitLoc - Vector3.Scale(HitBlock.HitNormal, ((BoxCollider)Ghost.GetComponent(typeof(BoxCollider))).size);
        }
        BuildPos.x = Mathf.Round(HitBlock.HitLoc.x + (HitBlock.HitNormal.x * .1f));
        BuildPos.y = Mathf.Round(HitBlock.HitLoc.y + (HitBlock.HitNormal.y * .1f));
        BuildPos.z = Mathf.Round(HitBlock.HitLoc.z + (HitBlock.HitNormal.z * .1f));
        if (PreciseFlat)
        {
            BuildPos.x = Mathf.Round((HitBlock.HitLoc.x + (HitBlock.HitNormal.x * .1f))*2.0f)/2.0f;
            BuildPos.z = Mathf.Round((HitBlock.HitLoc.z + (HitBlock.HitNormal.z * .1f))*2.0f)/2.0f;
        }
        if (PreciseVert)
        {
            BuildPos.y = Mathf.Round((HitBlock.HitLoc.y + (HitBlock.HitNormal.y * .1f))*2.0f)/2.0f;
        }
        
        // Applied every frame, so holding Select at 1 turns the ghost by -0.09 degrees per frame.
        Ghost.Rotate(BuildTurn * Input.GetAxis("Select") / 1000 * -1);
        Ghost.position = BuildPos;
        if (Pivot != null)
        {
            Pivot.position = Ghost.position;
        }
        else
        {
            // A missing pivot is respawned at the ghost's position.
            Pivot = (Transform)Network.Instantiate(Resources.Load("Pivot", typeof(Transform)), Ghost.position, this.transform.rotation, 0);
        }
        if (HitBlock.HitObject == null)
        {
            Ghost.renderer.enabled = false;
            return false;
        }
        else
        {
            Ghost.renderer.enabled = true;
            return true;
        }

    }
}
