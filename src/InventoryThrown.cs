/*
 * Throws the world item: it is spawned over the network at this item's pose, pushed forward with a
 * force of LaunchSpeed, and one item is taken from the active slot.
 */
using System;
using UnityEngine;

[Serializable]
public class InventoryThrown : InventoryHandheld
{
    public float LaunchSpeed;
    public InventoryThrown()
    {
        LaunchSpeed = 1000;
    }
    public override void FirePrimary()
    {
        Transform Thrown = (Transform)Network.Instantiate(MyWorldItem,this.transform.position,this.transform.rotation,0);
        Thrown.rigidbody.AddForce(Thrown.forward * LaunchSpeed);
        Owner.QuickBar[Owner.Active].Remove();
    }
}
