/*
 * Makes a world object collectible: using it adds MyInventoryItem to the player's inventory,
 * lowers PickupCount for each successful add and destroys the object over the network once the
 * count reaches zero.
 */
using UnityEngine;
using System;
[System.Serializable]
public class WorldItem : BasicFunctions
{
	public string ItemName;
	public Transform MyInventoryItem;
	public int PickupCount;
	private float LastTry;
	
	public override void Start()
	{
		
	}
	public override void Update()
	{
		
		if(!(LastTry <= 0)) LastTry -= Time.deltaTime;
		
	}
	[RPC]
	public virtual void GetPickedUp(PlayerMechanics User)
	{
        // Pickup is refused while LastTry is above zero.
        if(!(LastTry <= 0)) return;
		if(User.AddInventory(MyInventoryItem)) PickupCount--;
		// With PickupCount 1, a successful add leaves 0 and destroys the object; a failed add
		// keeps the count.
		if (PickupCount <= 0) Network.Destroy(gameObject);


	}
	[RPC]
	public virtual void BecomePickup()
	{
		
		// The block becomes a stack of one at quarter scale, handed to physics with a random
		// rotation and a 5 units/s upward pop.
		PickupCount = 1;
		transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		gameObject.GetComponent<Rigidbody>().isKinematic = false;
		transform.rotation = UnityEngine.Random.rotation;
		gameObject.GetComponent<Rigidbody>().velocity = Vector3.up * 5;
	}
	[RPC]
	public override void Use(PlayerMechanics User)
	{
		GetPickedUp(User);
	}
}
