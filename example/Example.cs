// The start: does the host's part that Unity would, building the scene and its prefabs in code,
// then running frames on the engine stand-in as typed commands arrive.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Example
{
	// The world-item prefabs of the PlayerMechanics scene.
	public static WorldItem BlockPrefab, DoorPrefab, SpearPrefab, ToolPrefab;

	public static void Main (string[] args)
	{
		GameObject player = BuildScene(args.Length > 0 ? args[0] : "PlayerMechanics");
		// The loaded scene runs its first frame before any input.
		Host.Frame();
		string line;
		while (!Host.QuitAsked && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			float[] n = w.Select(x => float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0).Skip(1).ToArray();
			if (w[0] == "frames") for (int i = 0; i < n[0]; i++) Host.Frame();
			else if (w[0] == "walk")
			{
				((CharacterController)player.GetComponent(typeof(CharacterController))).Move(new Vector3(n[0], n[1], n[2]));
				Host.Frame();
			}
			else if (w[0] == "click") Host.Frame(new Vector2(n[0], n[1]));
			else if (w[0] == "scene")
			{
				foreach (GameObject g in Host.ActiveObjects)
				{
					WorldItem item = (WorldItem)g.GetComponent(typeof(WorldItem));
					Console.WriteLine("  " + g.name + " " + g.transform.position + (item != null ? " pickups " + item.PickupCount : ""));
				}
			}
			else
			{
				Host.SetInput(string.Join(" ", w.Take(w.Length - 1)), n[n.Length - 1]);
				Host.Frame();
			}
			Show(player);
		}
	}

	// Prints the quick bar (the active slot marked *) and what the last OnGUI pass drew.
	static void Show (GameObject player)
	{
		PlayerMechanics mechanics = (PlayerMechanics)player.GetComponent(typeof(PlayerMechanics));
		PlayerScript script = (PlayerScript)player.GetComponent(typeof(PlayerScript));
		if (mechanics != null)
			Console.WriteLine("bar: " + string.Join(" ", Enumerable.Range(1, 10).Select(i => i + (mechanics.Active == i ? "*" : "") + ":"
				+ (mechanics.QuickBar[i].Count == 0 ? "-" : mechanics.QuickBar[i].QScript.ItemName + " x" + mechanics.QuickBar[i].Count))));
		else
			Console.WriteLine("bar: " + string.Join(" ", Enumerable.Range(0, 9).Select(i => i + (script.ActiveSlot == i ? "*" : "") + ":"
				+ (script.ActiveInventory[i] == null ? "-" : script.ActiveInventory[i].Item.name + " x" + script.ActiveInventory[i].Count))));
		Console.WriteLine("gui: " + string.Join(" ", Host.Drawing.Select(d => d.Kind + "[" + d.Text + "]")));
	}

	public static GameObject BuildScene (string scene)
	{
		Host.Reset();
		// Land: its top at y = -0.5, so one-unit blocks on the whole-number grid sit on it.
		GameObject land = new GameObject("Land");
		land.tag = "CustomLand";
		land.layer = LayerMask.NameToLayer("Terrain");
		land.transform.position = new Vector3(0, -1, 0);
		((BoxCollider)land.AddComponent(typeof(BoxCollider))).size = new Vector3(200, 1, 200);
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);

		GameObject player = new GameObject("Player");
		player.layer = LayerMask.NameToLayer("Player");
		player.transform.position = new Vector3(0, 0.5f, 0);
		player.AddComponent(typeof(CharacterController));
		player.AddComponent(typeof(CharacterMotor));
		((SurvivorMouse)player.AddComponent(typeof(SurvivorMouse))).axes = SurvivorMouse.RotationAxes.MouseX;
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.parent = player.transform;
		camera.transform.localPosition = new Vector3(0, 0.8f, 0);
		camera.AddComponent(typeof(Camera));
		((SurvivorMouse)camera.AddComponent(typeof(SurvivorMouse))).axes = SurvivorMouse.RotationAxes.MouseY;
		if (scene == "PlayerScript") BuildPlayerScript(player, prefabs.transform);
		else BuildPlayerMechanics(player, prefabs.transform);
		return player;
	}

	static void BuildPlayerMechanics (GameObject player, Transform prefabs)
	{
		player.AddComponent(typeof(PlayerMechanics));
		BlockPrefab = Prefab<WorldBlock, InventoryBlock>("Block", prefabs);
		DoorPrefab = Prefab<Door, InventoryBlock>("Door", prefabs);
		AnimationClip clip = new AnimationClip();
		clip.name = "Open";
		((Animation)DoorPrefab.gameObject.AddComponent(typeof(Animation))).clip = clip;
		WorldThrown spear = Prefab<WorldThrown, InventoryThrown>("Spear", prefabs);
		spear.rigidbody.isKinematic = false;
		((BoxCollider)spear.collider).size = new Vector3(0.2f, 0.2f, 1.2f);
		// A block survives one spear and not two.
		spear.Damage.Sharp = 60;
		SpearPrefab = spear;
		ToolPrefab = Prefab<WorldItem, DebugTool>("Debug Tool", prefabs);
		((BoxCollider)ToolPrefab.collider).size = new Vector3(0.5f, 0.5f, 0.5f);

		// Pickups within reach: blocks ahead, spears to the left, a door to the right, the debug
		// tool behind.
		Place(BlockPrefab, "Blocks", new Vector3(0, 0, 2.7f), 5);
		Place(SpearPrefab, "Spears", new Vector3(-1.5f, 0, 0), 3);
		Place(DoorPrefab, "Door", new Vector3(1.5f, 0, 0), 1);
		Place(ToolPrefab, "Debug Tool", new Vector3(0, 0, -1.5f), 1);
		// Placed blocks: a pillar two high with an overhanging block on the side of its top; the
		// bottom one was grounded when it was placed.
		((WorldBlock)Place(BlockPrefab, "Pillar Bottom", new Vector3(0, 0, 5), 0)).Grounded = true;
		Place(BlockPrefab, "Pillar Top", new Vector3(0, 1, 5), 0);
		Place(BlockPrefab, "Overhang", new Vector3(1, 1, 5), 0);
	}

	// A world item and its inventory item, each the other's prefab.
	static W Prefab<W, I> (string name, Transform prefabs) where W : WorldItem where I : InventoryItem
	{
		GameObject item = new GameObject(name + " Item");
		item.transform.parent = prefabs;
		item.AddComponent(typeof(Renderer));
		I inventory = (I)item.AddComponent(typeof(I));
		GameObject world = Body(name, Vector3.zero);
		world.transform.parent = prefabs;
		W script = (W)world.AddComponent(typeof(W));
		script.ItemName = inventory.ItemName = name;
		script.MyInventoryItem = item.transform;
		inventory.MyWorldItem = world.transform;
		return script;
	}

	// A pickup (PickupCount above 0, lying small on the land) or a placed block.
	static WorldItem Place (WorldItem prefab, string name, Vector3 position, int pickups)
	{
		WorldItem item = (WorldItem)UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
		item.name = name;
		item.PickupCount = pickups;
		if (pickups > 0)
		{
			item.rigidbody.isKinematic = true;
			item.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
			item.transform.position = new Vector3(position.x, -0.5f + ((BoxCollider)item.collider).size.y / 8, position.z);
		}
		return item;
	}

	static void BuildPlayerScript (GameObject player, Transform prefabs)
	{
		PlayerScript script = (PlayerScript)player.AddComponent(typeof(PlayerScript));
		script.MyTexture = new Texture2D(1, 1);
		script.ActiveInventory = Enumerable.Range(0, 9).Select(i => new StoredItem()).ToArray();

		BlockScript template = OlderBlock("Block Template", Vector3.zero);
		template.transform.parent = prefabs;
		template.GhostMat = (Material)Resources.Load("Materials/Ghost", typeof(Material));
		template.PivotTemplate = (Transform)Resources.Load("Pivot", typeof(Transform));
		script.ActiveInventory[0].Item = template.transform;

		GameObject tool = new GameObject("Link Tool");
		tool.transform.parent = prefabs;
		ItemBase toolItem = (ItemBase)tool.AddComponent(typeof(ItemBase));
		toolItem.IsTemplate = false;
		toolItem.ActionScript = (ActionBase)tool.AddComponent(typeof(ActionBase));
		ToolScript toolScript = (ToolScript)tool.AddComponent(typeof(ToolScript));
		toolScript.Equipped = true;
		toolScript.SpecialToolScript = (SpecialTool)tool.AddComponent(typeof(LinkTool));
		script.ActiveInventory[1].Item = tool.transform;

		// Two items to interact with, the first linked to the second.
		ItemBase first = Interactive("Switch A", new Vector3(0, 1, 2));
		first.Links.Add(Interactive("Switch B", new Vector3(1, 1, 2)).gameObject);
		// Two blocks of the older kind, one on the other; like the ghosts they are placed from,
		// their colliders are triggers.
		OlderBlock("Lower Stone", new Vector3(2, 0, 3)).collider.isTrigger = true;
		OlderBlock("Upper Stone", new Vector3(2, 1, 3)).collider.isTrigger = true;
	}

	static ItemBase Interactive (string name, Vector3 position)
	{
		GameObject g = new GameObject(name);
		g.transform.position = position;
		g.AddComponent(typeof(BoxCollider));
		ItemBase item = (ItemBase)g.AddComponent(typeof(ItemBase));
		item.InteractScript = (InteractBase)g.AddComponent(typeof(InteractBase));
		return item;
	}

	// A BlockScript block: an ItemBase whose ActionScript is its BlockScript.
	static BlockScript OlderBlock (string name, Vector3 position)
	{
		GameObject g = Body(name, position);
		BlockScript block = (BlockScript)g.AddComponent(typeof(BlockScript));
		((ItemBase)g.AddComponent(typeof(ItemBase))).ActionScript = block;
		return block;
	}

	// A one-unit box with a kinematic Rigidbody and a Renderer, as world items and blocks have.
	static GameObject Body (string name, Vector3 position)
	{
		GameObject g = new GameObject(name);
		g.transform.position = position;
		g.AddComponent(typeof(BoxCollider));
		((Rigidbody)g.AddComponent(typeof(Rigidbody))).isKinematic = true;
		g.AddComponent(typeof(Renderer));
		return g;
	}
}
