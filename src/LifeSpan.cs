/*
 * Destroys its GameObject once the frame time added up each Update reaches LifeTime seconds.
 */
using UnityEngine;
[System.Serializable]
public class LifeSpan : MonoBehaviour {
	public float LifeTime = 1;
	float TimePassed;
 
	public virtual void Start () {
	}
	
	public virtual void Update () {
		TimePassed += Time.deltaTime;
		if (TimePassed >= LifeTime) {
			Destroy(gameObject);
		}
	}
	
	public virtual void Main () {
	}
} 
