/*
 * Holds a dropped item's pickup prefab, its flags and its stored health. NewItem starts true.
 */
using System;
using UnityEngine;
[Serializable]
public class Drop : MonoBehaviour
{
    public Transform PickupItem;
    public Boolean IsInstance;
    public Boolean NewItem;
    public float StoreHealth;
    public Drop()
    {
        NewItem = true;
    }
    public virtual void Main()
    {
    }
}
