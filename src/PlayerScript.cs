/*
 * Drives a first-person player from per-frame input. Update locks or frees the cursor by the
 * Paused flag, reads the slot keys, edge-detects the pause and use inputs, and passes held fire
 * and select axes to the ItemBase on the active item's spawned object. ChangeSlot deactivates the
 * previous object, takes the StoredItem at the new index of ActiveInventory, spawns a copy of its
 * Item prefab when needed, and activates it with this script as owner. Trace stores the hit under
 * the screen centre in HitObject, HitLoc and HitNormal, which AttemptInteract then reads.
 */
using UnityEngine;
[System.Serializable]
public class PlayerScript : MonoBehaviour {
	public StoredItem[] Inventory;
	public StoredItem[] ActiveInventory;
	public StoredItem ActiveItem;
	public int ActiveSlot;
	public Texture2D MyTexture;
	public float InteractRange = 6;
	private bool Paused;
	private GameObject HitObject;
	private Vector3 HitLoc;
	private Vector3 HitNormal;
	float ReticuleError;
	float ClickTime;
	private bool PauseForMenu;
	private bool Using;
	
	public GameObject Ghost; //this is used for buildable objects, so they know how they are supposed to appear
	
	public virtual void Start () {
		// Entries with neither a prefab nor a spawned object become null, so later null checks on
		// ActiveInventory[slot] treat them as empty; this runs before ChangeSlot(0) reads element
		// 0.
		for (int i = 0; i < ActiveInventory.Length; i++){
			if (ActiveInventory[i].Item == null && ActiveInventory[i].RealItem == null)ActiveInventory[i]= null;
		}
		ChangeSlot (0);
	}
	
	public virtual void Update () {
		if (Paused == true) Screen.lockCursor = false;
		else Screen.lockCursor = true;
		
		CheckInvButtons ();
		
		
		// PauseForMenu latches on the first frame the axis is positive, so holding the key flips
		// Paused once; the latch is released only when the axis returns to 0.
		if (Input.GetAxis ("PauseMenu") > 0 && PauseForMenu == false ){ // there is no Pause menu yet
			PauseForMenu = true; 
			if (Paused == true) Paused = false;
			else Paused = true;
		}
		if (Input.GetAxis ("PauseMenu") == 0) PauseForMenu = false;
		
		// AttemptInteract runs only on the frame Using changes from false to true; holding Use
		// does not repeat it.
		if (Input.GetAxis ("Use") != 0){
			if (Using == false) AttemptInteract ();
			Using = true;
		}
		if (Input.GetAxis ("Use") == 0) Using = false;
		
		
		// Unlike Use, the fire and select axes are not edge-detected, so these calls repeat every
		// frame the input is held, always on the object ChangeSlot placed in ActiveItem.RealItem.
		if (ActiveInventory[ActiveSlot] != null ){
			if (Input.GetAxis ("Primary") != 0){
				Debug.Log ("Primary Called");
				(ActiveItem.RealItem.GetComponent (typeof (ItemBase)) as ItemBase).FirePrimary();
			}
			if (Input.GetAxis ("Secondary") != 0){
				Debug.Log ("Secondary Called");
				(ActiveItem.RealItem.GetComponent (typeof (ItemBase)) as ItemBase).FireSecondary();
			}
			if (Input.GetAxis ("Tertiary") != 0){
				Debug.Log ("Tertiary Called");
				(ActiveItem.RealItem.GetComponent (typeof (ItemBase)) as ItemBase).FireTertiary();
			}
			// The sign of Select picks the direction: positive calls SelectUp, negative calls
			// SelectDown, and zero calls neither.
			if (Input.GetAxis ("Select") > 0 ){
				Debug.Log ("Select Up Called");
				(ActiveItem.RealItem.GetComponent (typeof (ItemBase)) as ItemBase).SelectUp();
			}
			if (Input.GetAxis ("Select") < 0 ){
				Debug.Log ("Select Down Called");
				(ActiveItem.RealItem.GetComponent (typeof (ItemBase)) as ItemBase).SelectDown();
			}
		}
	}
	
	public virtual void ChangeSlot (int NewSlot) {
		//this function will change what slot we are using
		if (ActiveItem != null && ActiveItem.RealItem != null ){
			(ActiveItem.RealItem.GetComponent (typeof (ItemBase))as ItemBase).BecomeInactive();
			ActiveItem = null;
		}
		ActiveSlot = NewSlot;
		ActiveItem = ActiveInventory[NewSlot];
		if (ActiveItem != null ){
			// A template item gets a new instance on every activation, even if one exists already,
			// and that instance is also kept in Ghost.
			if (ActiveItem.Item != null && (ActiveItem.Item.GetComponent (typeof (ItemBase)) as ItemBase ).IsTemplate ){
				ActiveItem.RealItem = (Instantiate (ActiveInventory[NewSlot].Item , transform.position , transform.rotation) as Transform).gameObject;
				Ghost = ActiveItem.RealItem ;
			}else if (ActiveInventory[NewSlot].RealItem == null ){
				ActiveInventory[NewSlot].RealItem = (Instantiate (ActiveInventory[NewSlot].Item , transform.position , transform.rotation) as Transform).gameObject;
				ActiveItem.RealItem = ActiveInventory[NewSlot].RealItem;
			} else ActiveItem.RealItem = ActiveInventory[NewSlot].RealItem ;

			(ActiveItem.RealItem.GetComponent (typeof (ItemBase)) as ItemBase).BecomeActive(gameObject.GetComponent (typeof (PlayerScript))as PlayerScript);
		}
	}
	
	public virtual void Trace () {
		Redirect ScriptRef = null;
		//get middle of the screen
		Vector2 Mid = new Vector2 ();
		Mid.x = Screen.width/2;
		Mid.y = Screen.height/2;
		//convert center point to ray
		Ray MyRay = Camera.main.ScreenPointToRay (Mid);
		//create reference for later
		RaycastHit HitInfo = new RaycastHit();
		// Unlike CameraTrace, this ray has no length or layer limit; when nothing is hit
		// HitObject stays null.
		HitObject = null;
		if (Physics.Raycast (MyRay.origin,MyRay.direction, out HitInfo)) {
			HitObject = HitInfo.collider.gameObject;
			HitLoc = HitInfo.point ;
			HitNormal = HitInfo.normal ;
			//this is for setting items, we need to know what surface it is on so it can rotate properly
			ScriptRef = HitObject.GetComponent (typeof (Redirect)) as Redirect;
			// HitObject is replaced by the Redirect's target, while HitLoc and HitNormal still
			// describe the collider that was actually hit.
			if (ScriptRef != null)HitObject= ScriptRef.DirectTo;
		}
	}
	
	public virtual void AttemptInteract () {
		ItemBase ScriptRef = null;
		Trace ();
		// The limit is half of InteractRange, measured from the player to the hit point: with the
		// default 6, a hit 3.5 units away is ignored.
		if (Vector3.Distance (transform.position, HitLoc) > InteractRange/2) {
			return;
		}
		if (HitObject != null){
			ScriptRef = HitObject.GetComponent (typeof (ItemBase)) as ItemBase;
			if (ScriptRef != null) ScriptRef.Interact (gameObject);
		}
	}
	
	public virtual void CheckInvButtons () {
		// Act1 to Act9 select slots 0 to 8. These are level checks, so ChangeSlot runs on every
		// frame a key is held, and when several keys are held the last one checked wins.
		if (Input.GetAxis ("Act1") != 0 ) ChangeSlot (0);
		if (Input.GetAxis ("Act2") != 0 ) ChangeSlot (1);
		if (Input.GetAxis ("Act3") != 0 ) ChangeSlot (2);
		if (Input.GetAxis ("Act4") != 0 ) ChangeSlot (3);
		if (Input.GetAxis ("Act5") != 0 ) ChangeSlot (4);
		if (Input.GetAxis ("Act6") != 0 ) ChangeSlot (5);
		if (Input.GetAxis ("Act7") != 0 ) ChangeSlot (6);
		if (Input.GetAxis ("Act8") != 0 ) ChangeSlot (7);
		if (Input.GetAxis ("Act9") != 0 ) ChangeSlot (8);
		if (Input.GetAxis ("Act10") != 0 ) {
		}
	}
	
	public virtual void OnControllerColliderHit (ControllerColliderHit hit ) {
		GameObject HitObject = hit.gameObject;
		Drop ScriptRef = null;
		if (HitObject != null){
			ScriptRef = HitObject.GetComponent (typeof (Drop)) as Drop;
			if (ScriptRef != null ) {
				
			}
		}
	}
	
	public virtual void OnGUI () {
		// Color takes 0 to 1 components, so the orange of 255, 210, 0 is given in 255ths.
		GUI.color = new Color (255/255f,210/255f,0);
		// Each arm sits 5 + ReticuleError pixels out from the centre; with ReticuleError 0 the
		// right arm spans from width/2+1 to width/2+9, and the left from width/2-9 to width/2-1.
		GUI.DrawTexture (new Rect (Screen.width /2 - 4 + 5 + ReticuleError , Screen.height/2 -1 ,8,2) , MyTexture);
		GUI.DrawTexture (new Rect (Screen.width /2 - 4 - 5 - ReticuleError , Screen.height/2 -1 ,8,2) , MyTexture);
		GUI.DrawTexture (new Rect ( Screen.width /2 - 1 , Screen.height/2 - 4 + 5 + ReticuleError,2,8) , MyTexture);
		GUI.DrawTexture (new Rect ( Screen.width /2 - 1 , Screen.height/2 - 4 - 5 - ReticuleError,2,8) , MyTexture);
		// Resetting the colour keeps later GUI drawing from being tinted orange.
		GUI.color = Color.white;
	}
	
	public virtual void Main () {
	}
}
