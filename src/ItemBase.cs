/*
 * Holds an item's health, its links and its drops. It sends action calls on to ActionScript and
 * interact calls on to InteractScript, both its own and those of linked items. GetHit lowers
 * Health. An item that can die and reaches 0 or less tells its BlockScript, if it has one, to
 * remove itself, and is then dropped when Drops has entries or destroyed when it has none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemBase : MonoBehaviour
{
    public ActionBase ActionScript;
    public int StackHight;
    public InteractBase InteractScript;
    public List<GameObject> Links;
    public float Health;
    public float MaxHealth;
    public Boolean CanDie;
    public Boolean CanHurt;
    public Transform[] Drops;
    public Transform ImpactType;
    public Boolean IsTemplate;

    [HideInInspector]
    public Boolean IsDrop;
    
    
    public ItemBase()
    {
        StackHight = 50;
        Links = new List<GameObject>();
        Health = 100;
        MaxHealth = 100;
        CanDie = true;
        CanHurt = true;
        IsTemplate = true;



    }
    /// <summary>
    /// Items marked as drops ignore interaction. Links with no ItemBase or no InteractScript are
    /// skipped.
    /// </summary>
    public virtual void Interact(GameObject User)
    {
        ItemBase LinkedItem = null;
        if (!this.IsDrop) 
        {
            if (InteractScript != null)
            {
                InteractScript.Activate(User);
            }
            foreach (GameObject Link in this.Links)
            {
                LinkedItem = (ItemBase)Link.GetComponent(typeof(ItemBase));
                
                if ((LinkedItem != null) && (LinkedItem.InteractScript != null))
                {
                    LinkedItem.InteractScript.Activate(User);
                }
            }
            
        }
    }
    public virtual void GetHit(float Damage, DamageType HurtType)
    {
        BlockScript ThisBlock;
        if (CanHurt)
        {
            // Example: Health 100 with Damage 30 leaves 70. With CanDie false, Damage 120 gives
            // -20, which is then held at 0.
            Health -= Damage;
            if (CanDie)
            {
                if (Health <= 0)
                {
                    ThisBlock = (BlockScript)this.GetComponent(typeof(BlockScript));
                    if (ThisBlock != null)
                    {
                        // This runs before the object is destroyed, so RemoveBlock's raycasts
                        // still start from a live block.
                        ThisBlock.RemoveBlock();
                    }
                    

                    if (Drops.Length > 0)
                    {
                        // The base BecomeDrop has an empty body, so in this class the object stays
                        // in the scene on this path.
                        this.BecomeDrop();
                    }
                    else
                    {
                        Destroy(this.gameObject);
                    }
                }
            }
            else if (Health <= 0)
            {
                Health = 0;
            }
        }
    }
    public virtual void Repair(float Amount)
    {
    }
    public virtual void BecomeDrop()
    {

    }
    /// <summary>
    /// Each action method from here on passes straight through to ActionScript, which must be
    /// assigned.
    /// </summary>
    public virtual void BecomeActive(PlayerScript Owner)
    {
        ActionScript.BecomeActive(Owner);
    }

    public virtual void BecomeInactive()
    {
        ActionScript.BecomeInactive();
    }

    public virtual void FirePrimary()
    {
        ActionScript.FirePrimary();
    }

    public virtual void FireSecondary()
    {
        ActionScript.FireSecondary();
    }

    public virtual void FireTertiary()
    {
        ActionScript.FireTertiary();
    }

    public virtual void SelectUp()
    {
        ActionScript.SelectUp();
    }

    public virtual void SelectDown()
    {
        ActionScript.SelectDown();
    }
    public virtual void Main()
    {
    }
}
