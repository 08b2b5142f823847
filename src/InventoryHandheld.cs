/*
 * Runs an item held in the hand. Active items read Primary every frame. An Automatic value of -1
 * fires once per press, and any other value is the number of seconds between shots while the
 * button is held.
 */
using System;
using UnityEngine;

[Serializable]
public class InventoryHandheld : InventoryItem
{
    public Vector3 RelativePos;
    public float Automatic;
    protected  Boolean Fired;
    protected float FireTime;
    public InventoryHandheld()
    {

        this.RelativePos.x = 1;
        this.RelativePos.y = .5f;
        this.RelativePos.z = .5f;


        Automatic = -1;
        // Automatic is still -1 at this point, so FireTime starts at -1.
        FireTime = Automatic;


    }
    public override void Update()
    {

        if (isActive)
        {
            CheckKeys();
        }

    }
    public virtual void CheckKeys()
    {
        if (Automatic == -1)
        {
            // Fired blocks repeat shots until Primary goes back to 0.
            if (!Fired && Input.GetAxis("Primary") == 1)
            {
                FirePrimary();

                Fired = true;
            }
            else if (Fired == true && Input.GetAxis("Primary") == 0)
            {
                Fired = false;
            }

        }
        else
        {
            if (Input.GetAxis("Primary") == 1)
            {

                // Time is added once a frame, held or not. While released it keeps growing, which
                // lets the first press fire at once.
                FireTime = FireTime + Time.deltaTime;

                // Example: with Automatic at 0.2, holding the button fires about every 0.2 s,
                // because FireTime goes back to 0 after each shot.
                if (FireTime >= Automatic)
                {
                    FirePrimary();
                    FireTime = 0;
                }

            }
            else
            {
                FireTime = FireTime + Time.deltaTime;
            }
        }

    }
    /// <summary>
    /// Subclasses provide the shot itself.
    /// </summary>
    public virtual void FirePrimary()
    {


    }
}
