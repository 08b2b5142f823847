/*
 * One inventory entry: a prefab, its spawned instance and a count.
 */
using UnityEngine;
[System.Serializable]
public class StoredItem {
	public Transform Item;
	public GameObject RealItem;
	public int Count;
}
