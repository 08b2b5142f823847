using UnityEngine;
[System.Serializable]
public class PlayerMechanics : BasicFunctions {
	[System.Serializable]
	public class Slot {
		public Transform QItem;
		public Transform QIcon;
		public InventoryItem QScript;
		public int Count;
	
		/// <summary>
		/// Takes one from the stack; when the count reaches zero the item is told it is inactive
		/// before its objects are destroyed.
		/// </summary>
		public virtual void Remove () {
			if (QItem != null ) {
				Count--;
				if (Count <= 0 ) {
					QScript.Inactive();
					Clear();
				}
			}
		}
		/// <summary>
		/// Same as Remove() but takes several at once; an amount larger than Count still clears the
		/// slot because the test is Count &lt;= 0.
		/// </summary>
		public virtual void Remove (int Amount) {
			if (QItem != null ) {
				Count -= Amount;
				if (Count <= 0 ) {
					QScript.Inactive();
					Clear();
				}
			}
		}
		/// <summary>
		/// Destroys the held item and its icon, then resets the slot so Count 0 marks it empty for
		/// OnGUI.
		/// </summary>
		public virtual void Clear () {
			if (QItem != null ) {
				Destroy (QItem.gameObject);
				Destroy (QIcon.gameObject);
			}
			QItem = null;
			QIcon = null;
			Count = 0;
		}
	}

	public bool InMenu = false;
	public bool InvOpen = false;
	public bool GameMenu = false;
	public float UseRange = 6;
	public float PlaceRange = 6;
	public bool UseDown;
	public bool InvDown;
	/// <summary>
	/// Slots 1 to 10 are the ones selected by keys and drawn; index 0 and 11 to 12 are never
	/// reached by CheckKeys or OnGUI.
	/// </summary>
	public Slot[] QuickBar = new Slot[13];
	public Slot[] Inventory = new Slot[50];
	public int Active = 0;
	
	
	
	public virtual void Start (){
		Screen.lockCursor = true;
		// Starts on slot 1 because the Act keys and the quick-bar display both count from 1.
		Active = 1;
	}
	
	public virtual void Update () {
		if (!InMenu) {
			// Re-locks every frame so the cursor stays captured during play; MenuOpen sets InMenu
			// to keep it free.
			Screen.lockCursor = true;
		}
		KeepOutGround ();
		CheckKeys ();
	}
	
	public virtual void ShowHands () {
	}
	
	public virtual void HideHands () {
	}
	
	public virtual void TossItem () {
		if (QuickBar[Active].QScript != null ) {
			Debug.Log ("ORANGE!");
			Debug.Log (QuickBar[Active].QScript.MyWorldItem);
			// Spawns the item one unit ahead of the player over the network in group 0, then turns
			// it into a pickup before the slot is decremented.
			WorldItem ScriptRef = (Network.Instantiate (QuickBar[Active].QScript.MyWorldItem , transform.position + transform.forward ,  transform.rotation , 0) as Transform).GetComponent (typeof (WorldItem)) as WorldItem;
			ScriptRef.BecomePickup();
			QuickBar[Active].Remove ();
		}
	}
	
	/// <summary>
	/// Adds one of the inventory item prefab Item to the quick bar: onto the first stack of the same
	/// ItemName below its MaxStack, else into the first empty slot. Returns false when all ten slots
	/// are taken, so the world item stays where it lies.
	/// </summary>
	public virtual bool AddInventory (Transform Item) {
		InventoryItem ItemScript = Item.GetComponent (typeof (InventoryItem)) as InventoryItem;
		for (int i = 1; i < 11; i++){
			if (QuickBar[i].Count != 0 && QuickBar[i].QScript.ItemName == ItemScript.ItemName && QuickBar[i].Count < QuickBar[i].QScript.MaxStack) {
				QuickBar[i].Count++;
				return true;
			}
		}
		for (int i = 1; i < 11; i++){
			if (QuickBar[i].Count == 0 ) {
				// Held as a child of the camera: a handheld at its RelativePos in the camera's space,
				// anything else at the camera, facing the camera's way.
				Transform Cam = Camera.main.transform;
				Vector3 Pos = Cam.position;
				if (ItemScript is InventoryHandheld) Pos = Cam.TransformPoint ((ItemScript as InventoryHandheld).RelativePos);
				QuickBar[i].QItem = Instantiate (Item, Pos, Cam.rotation) as Transform;
				QuickBar[i].QItem.parent = Cam;
				// The icon is a second copy, which OnGUI places on the quick bar.
				QuickBar[i].QIcon = Instantiate (Item) as Transform;
				QuickBar[i].QIcon.localScale = new Vector3 (ItemScript.IconSize, ItemScript.IconSize, ItemScript.IconSize);
				QuickBar[i].QScript = QuickBar[i].QItem.GetComponent (typeof (InventoryItem)) as InventoryItem;
				QuickBar[i].QScript.SetOwner (this);
				QuickBar[i].Count = 1;
				if (Active == i ) QuickBar[i].QScript.Active ();
				return true;
			}
		}
		return false;
	}
	
	public virtual void UseItem () {
		// Only hits within UseRange of the camera are considered; the first BasicFunctions on the
		// hit object receives this player.
		TraceObject HitResult = CameraTrace(UseRange);
		GameObject HitObject = HitResult.HitObject ; //Extract Hit Obect From TraceObject format
		BasicFunctions ScriptRef = null;
		if (HitObject != null){
			ScriptRef = HitObject.GetComponent (typeof (BasicFunctions)) as BasicFunctions;
			if (ScriptRef != null) ScriptRef.Use (this);
		}
	}
	
	/// <summary>
	/// Deactivates the old slot's item before switching so only one quick-bar item is active at a
	/// time.
	/// </summary>
	public virtual void SetActive (int i) {
		if (QuickBar[Active].QScript != null )QuickBar[Active].QScript.Inactive();
		Active = i;
		if (QuickBar[Active].QScript != null )QuickBar[Active].QScript.Active();
	}
	
	
	public virtual void CheckKeys () {
		if (Input.GetButtonDown ("Act1")) SetActive (1);
		if (Input.GetButtonDown ("Act2")) SetActive (2);
		if (Input.GetButtonDown ("Act3")) SetActive (3);
		if (Input.GetButtonDown ("Act4")) SetActive (4);
		if (Input.GetButtonDown ("Act5")) SetActive (5);
		if (Input.GetButtonDown ("Act6")) SetActive (6);
		if (Input.GetButtonDown ("Act7")) SetActive (7);
		if (Input.GetButtonDown ("Act8")) SetActive (8);
		if (Input.GetButtonDown ("Act9")) SetActive (9);
		if (Input.GetButtonDown ("Act10")) SetActive (10);
		
		if (Input.GetButtonDown ("Toss")) TossItem ();
		if (Input.GetButtonDown ("Use")) UseItem();
		if (Input.GetButtonDown ("Inv")) ToggelInv();
		if (Input.GetButtonDown ("PauseMenu")) ToggelGameMenu();
	}
	
	public virtual void KeepOutGround () {
		RaycastHit GroundCast = new RaycastHit ();
		if (Physics.Linecast(transform.position + new Vector3 (0 , .8f, 0), transform.position + new Vector3 (0 , -.8f, 0), out GroundCast ,1 << LayerMask.NameToLayer("Terrain"))) {
		}
	}
	
	public virtual BasicFunctions.TraceObject CameraTrace (float Length) {
		Redirect ScriptRef = null;
		TraceObject Result = new TraceObject (); //set output for later
		//get middle of the screen
		Vector2 Mid = new Vector2 ();
		// Integer halving, so a 1921-wide screen gives 960.
		Mid.x = Screen.width/2;
		Mid.y = Screen.height/2;
		//convert center point to ray
		Ray MyRay = Camera.main.ScreenPointToRay (Mid);
		//create reference for later
		RaycastHit HitInfo = new RaycastHit();
		// Skips the Player and Ignore Raycast layers so the trace does not stop on the player's
		// own collider.
		if (Physics.Raycast (MyRay.origin,MyRay.direction, out HitInfo, Length , ~( 1 << LayerMask.NameToLayer ("Player") | 1 << LayerMask.NameToLayer ("Ignore Raycast") )) ) {
			Result.HitObject = HitInfo.collider.gameObject;
			Result.HitLoc = HitInfo.point ;
			Result.HitNormal = HitInfo.normal ;
			//this is for setting items, we need to know what surface it is on so it can rotate properly
			ScriptRef = Result.HitObject.GetComponent (typeof (Redirect)) as Redirect;
			// A Redirect forwards the hit to another object, while HitLoc and HitNormal still
			// describe the surface actually struck.
			if (ScriptRef != null)Result.HitObject = ScriptRef.DirectTo;
		}
		return Result;
	}

	public virtual BasicFunctions.TraceObject CameraTrace (float Length, int Mask ) {
		Redirect ScriptRef = null;
		TraceObject Result = new TraceObject (); //set output for later
		//get middle of the screen
		Vector2 Mid = new Vector2 ();
		Mid.x = Screen.width/2;
		Mid.y = Screen.height/2;
		//convert center point to ray
		Ray MyRay = Camera.main.ScreenPointToRay (Mid);
		//create reference for later
		RaycastHit HitInfo = new RaycastHit();
		// The trace is kept to the passed Mask's layers, still skipping Player and Ignore Raycast.
		if (Physics.Raycast (MyRay.origin,MyRay.direction, out HitInfo, Length , Mask & ~( 1 << LayerMask.NameToLayer ("Player") | 1 << LayerMask.NameToLayer ("Ignore Raycast") )) ) {
			Result.HitObject = HitInfo.collider.gameObject;
			Result.HitLoc = HitInfo.point ;
			Result.HitNormal = HitInfo.normal ;
			//this is for setting items, we need to know what surface it is on so it can rotate properly
			ScriptRef = Result.HitObject.GetComponent (typeof (Redirect)) as Redirect;
			if (ScriptRef != null)Result.HitObject = ScriptRef.DirectTo;
		}
		return Result;
	}
	
	public virtual void OnControllerColliderHit (ControllerColliderHit hit ) {
		GameObject HitObject = hit.gameObject;
		WorldItem ScriptRef = null;
		if (HitObject != null){
			ScriptRef = HitObject.GetComponent (typeof (WorldItem)) as WorldItem;
			if (ScriptRef != null ) {
				// Only items with a positive PickupCount are collected on contact.
				if (ScriptRef.PickupCount > 0 )ScriptRef.GetPickedUp (this);
			}
		}
	}
	
	public virtual void ToggelInv () {
		if (InvOpen == false ){
			MenuOpen();
			InvOpen = true;
		}else {
			MenuClose();
			InvOpen = false;
		}
	}
	
	public virtual void ToggelGameMenu () {
		// Tests InMenu, not GameMenu, so pressing pause while the inventory is open closes the
		// menu state.
		if (InMenu == false ){
			MenuOpen();
			GameMenu = true;
		}else {
			MenuClose();
			GameMenu = false;
		}
	}
	
	/// <summary>
	/// Stops movement and both mouse-look components and frees the cursor; MenuClose reverses
	/// exactly these steps.
	/// </summary>
	public virtual void MenuOpen () {
		(gameObject.GetComponent (typeof (CharacterMotor)) as CharacterMotor).enabled = false;
		(gameObject.GetComponent (typeof (SurvivorMouse)) as SurvivorMouse).enabled = false;
		(Camera.main.GetComponent (typeof (SurvivorMouse)) as SurvivorMouse).enabled = false;
		Screen.lockCursor = false;
		InMenu = true;
	}
	
	public virtual void MenuClose () {
		(gameObject.GetComponent (typeof (CharacterMotor)) as CharacterMotor).enabled = true;
		(gameObject.GetComponent (typeof (SurvivorMouse)) as SurvivorMouse).enabled = true;
		(Camera.main.GetComponent (typeof (SurvivorMouse)) as SurvivorMouse).enabled = true;
		Screen.lockCursor = true;
		InMenu = false;
	}
	
	public virtual void OnGUI () {
		if (InMenu == false ){
			// An 8 by 8 box centred on the screen acts as the crosshair; with a menu open the
			// whole screen is covered instead.
			GUI.Box (new Rect ( Screen.width /2 - 4,Screen.height/2 -4, 8,8), string.Empty );
			
		}else{
			GUI.Box (new Rect (0,0, Screen.width, Screen.height ), string.Empty );
		}
		if (GameMenu == true ){
			if (GUI.Button (new Rect (Screen.width/2 - 128 , Screen.height - 256, 256 ,32) , "Return to Game" ) ){
				Debug.Log ("Return to Game Pressed");
				MenuClose ();
				GameMenu = false;
			}
			if (GUI.Button (new Rect (Screen.width/2 - 128 , Screen.height - 180, 256 ,32) , "Quit Game" ) ){
				Debug.Log ("Quit Button Pressed");
				Application.Quit();
			}
		}
		for (int i = 1; i < 11; i++){ //display quickbar
			GUI.backgroundColor = Color.blue;
			Color GuiColor = GUI.color;
			GuiColor.a = .75f;
			GUI.color  = GuiColor;
			if (Active == i ) GUI.backgroundColor = Color.yellow;
			// A nonzero Count means QIcon is set, since Clear nulls both together.
			if (QuickBar[i].Count != 0 ){
				// Places the 3D icon two units past the near plane at the matching slot's x; slot
				// i sits 70 pixels apart, so slot 1 starts at width/2 - 350.
				QuickBar[i].QIcon.position = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width/2-420 + 2 + 70*i + 30, 35, Camera.main.nearClipPlane + 2));
				GUI.Button (new Rect (Screen.width/2-420 + 70*i, Screen.height-70, 64,64 ) , string.Empty + QuickBar[i].Count );
			}else GUI.Button (new Rect (Screen.width/2-420 + 70*i, Screen.height-70, 64,64 ) , string.Empty  );
		}
	}
}
