/*
 * Base class for inventory items. Start gives the item's renderers the GUI shader, SetOwner links
 * the player, and Active and Inactive switch the isActive flag that subclasses check in Update.
 */
using System;
using UnityEngine;

[Serializable]
public class InventoryItem : BasicFunctions
{
    public String ItemName;
    public int MaxStack;
    public int Count;
    public Transform MyWorldItem;
    public float IconSize;
    protected Boolean isActive;

    public PlayerMechanics Owner;
    public InventoryItem()
    {
        MaxStack = 100;
        IconSize = .1f;
    }

    public override void Start()
    {
        if (this.renderer != null)
        {
            this.renderer.material.shader = Shader.Find("Custom/GUIShader");
        }
        // GetComponentsInChildren includes this object's own Transform, so the root renderer is
        // set here as well.
        foreach (Transform Child in this.GetComponentsInChildren(typeof(Transform)))
        {
            if (Child.renderer != null)
            {
                Child.renderer.material.shader = Shader.Find("Custom/GUIShader");
            }
        }
    }

    public override void Update()
    {
    }

    public virtual void SetOwner(PlayerMechanics Player)
    {
        Owner = Player;
    }

    public virtual void Active()
    {
        isActive = true;
    }

    public virtual void Inactive()
    {
        isActive = false;
    }
    
}
