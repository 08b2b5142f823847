/*
 * Makes traces that hit this object's collider report DirectTo instead.
 */
using UnityEngine;
[System.Serializable]
public class Redirect : MonoBehaviour {
	public GameObject DirectTo;
	
	public virtual void Main () {
	}
}
