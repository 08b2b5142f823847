using UnityEngine;
[System.Serializable]
public class ToolScript : MonoBehaviour {
	public bool Equipped;
	public SpecialTool SpecialToolScript; //items that use special tool traits need this
	public bool CanDig; //items that are specific for digging need this
	public GameObject Projectile;
	public float Range = 3;
	public float Acuracy = 100;
	public float Dammage = 10;
	public float Speed = 1;
	public DamageType ToolDamageType = DamageType.Blunt;
	
	public virtual void Start () {
		CheckEquipped ();
	}
	
	public virtual void Update () {
	}
	
	/// <summary>
	/// The GameObject is shown only while Equipped; calling this after changing Equipped updates
	/// visibility.
	/// </summary>
	public virtual void CheckEquipped () {
		if (Equipped) gameObject.SetActive (true);
		else gameObject.SetActive (false);
	}
	
	public virtual void Main () {
	}
}
