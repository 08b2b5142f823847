/*
 * Opens and closes a door by playing its animation clip forward or backward. This happens only
 * while PickupCount is 0, and turning into a pickup makes its collider solid.
 */
using System;
using UnityEngine;
[Serializable]
public class Door : WorldBlock
{
    Boolean Open = false;
    public Door()
    {
    }
    [RPC]
    public override void Use(PlayerMechanics User)
    {
        Debug.Log("DOOR GOT USED");
        if (PickupCount == 0)
        { 
            if (Open)
            {
                // Plays in reverse to close. A stopped clip rests at time 0, so it is moved to the
                // end first, otherwise reverse play would have nothing to run.
                animation[animation.clip.name].speed = -1;
                if (animation[animation.clip.name].normalizedTime == 0)
                {
                    animation[animation.clip.name].normalizedTime = 1.0F;
                }
                animation.Play();
                Open = false;
            }
            else
            {
                animation[animation.clip.name].speed = 1;
                animation.Play();
                Open = true;
            }
        }
    }


    [RPC]
    public override void BecomePickup()
    {
        ((BoxCollider)this.gameObject.GetComponent(typeof(BoxCollider))).isTrigger = false;
        base.BecomePickup();
    }
}
