/*
 * Drives PlayerMechanics through inputs, moves and frames alone, on a PlayerMechanics scene built
 * afresh for each test, and checks quick bar slots, pickups left in the world, placed blocks,
 * health and what is drawn. Blocks and spears are taken from pickups near the player, blocks are
 * placed where a ghost preview shows, and blocks, doors and pickups fall once nothing supports
 * them. The counts and positions asserted rest on the scene's layout: the block and spear pickups,
 * the pillar with its overhang, and the debug tool behind the player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The player rig of PlayerMechanics.
public class MechanicsTests : Play
{
	public MechanicsTests () { Start(); }

	/// <summary>
	/// These tests read slots by the indices 1 to 10.
	/// </summary>
	PlayerMechanics.Slot Slot (int i) { return Mechanics.QuickBar[i]; }
	/// <summary>
	/// Null while no ghost exists, as when a non-block slot is active; SingleOrDefault also fails
	/// the test if two ghosts exist.
	/// </summary>
	WorldBlock Ghost { get { return All<WorldBlock>().SingleOrDefault(b => b.isGhost); } }

	// Looks 30 degrees down at the pickup of five blocks and takes them all with Use.
	void TakeBlocks (int uses)
	{
		Look(0, -2);
		for (int i = 0; i < uses; i++) Press("Use");
	}

	[Fact]
	public void PickUpByUseAndByWalkingIntoIt ()
	{
		TakeBlocks(1);
		Assert.Equal("Block", Slot(1).QScript.ItemName);
		Assert.Equal(1, Slot(1).Count);
		// One Use takes one block, so the pickup keeps four of its five.
		Assert.Equal(4, Find<WorldItem>("Blocks").PickupCount);
		Assert.Same(Mechanics, Slot(1).QScript.Owner);
		// Walking into the spear pickup takes one of its three spears into slot 2, since slot 1
		// already holds blocks.
		Walk(-1, 0, 0);
		Assert.Equal("Spear", Slot(2).QScript.ItemName);
		Assert.Equal(2, Find<WorldItem>("Spears").PickupCount);
	}

	[Fact]
	public void StacksUpToMaxStackAndRefusesWhenTheBarIsFull ()
	{
		Transform block = Example.BlockPrefab.MyInventoryItem;
		Assert.True(Mechanics.AddInventory(block));
		Slot(1).QScript.MaxStack = 2;
		// With MaxStack at 2 the third block overflows, so slot 1 holds 2 and slot 2 holds 1.
		Assert.True(Mechanics.AddInventory(block));
		Assert.True(Mechanics.AddInventory(block));
		Assert.Equal(new[] { 2, 1 }, new[] { Slot(1).Count, Slot(2).Count });
		((InventoryItem)Example.DoorPrefab.MyInventoryItem.GetComponent(typeof(InventoryItem))).MaxStack = 1;
		// Doors stacking one per slot fill slots 3 to 10, so the next door finds no room and is
		// refused.
		for (int i = 3; i <= 10; i++) Assert.True(Mechanics.AddInventory(Example.DoorPrefab.MyInventoryItem));
		Assert.False(Mechanics.AddInventory(Example.DoorPrefab.MyInventoryItem));
		// With the bar full, walking into the spears takes none and all three stay.
		Walk(-1, 0, 0);
		Assert.Equal(3, Find<WorldItem>("Spears").PickupCount);
		Assert.Equal(1, Slot(10).Count);
	}

	[Fact]
	public void QuickBarSelectsSlotsAndDrawsThem ()
	{
		TakeBlocks(1);
		Assert.NotNull(Ghost);
		Walk(-1, 0, 0);
		// Act2 selects slot 2, the spear, and the block ghost goes away.
		Press("Act2");
		Assert.Equal(2, Mechanics.Active);
		Assert.Null(Ghost);
		Assert.Equal(1, Host.Drawing.Count(d => d.Kind == "Box" && d.Rect.width == 8));
		// The ten buttons show one block, one spear and eight blanks for the empty slots.
		string[] buttons = Host.Drawing.Where(d => d.Kind == "Button").Select(d => d.Text).ToArray();
		Assert.Equal(new[] { "1", "1", "", "", "", "", "", "", "", "" }, buttons);
	}

	[Fact]
	public void TossDropsAPickupThatCanBeTakenAgain ()
	{
		TakeBlocks(1);
		Press("Toss");
		Assert.Equal(0, Slot(1).Count);
		// Toss empties slot 1 and spawns a clone of the block prefab as a pickup of one.
		WorldItem dropped = All<WorldBlock>().Single(b => b.name == "Block(Clone)");
		Assert.Equal(1, dropped.PickupCount);
		Frames(60);
		// Sixty frames later it has fallen below y 0 and lies ahead of the player, past z 0.7.
		Assert.True(dropped.transform.position.y < 0 && dropped.transform.position.z > 0.7f);
		Walk(0, 0, 0.5f);
		Assert.Equal(1, Slot(1).Count);
		// Compared with == rather than Assert.Null, so the engine's overloaded equality counts the
		// destroyed pickup as null.
		Assert.True(dropped == null);
	}

	[Fact]
	public void BuildPlacesBlocksWhereTheGhostShows ()
	{
		TakeBlocks(5);
		Frames(2);
		AssertNear(new Vector3(0, 0, 3), Ghost.transform.position);
		Assert.True(Ghost.renderer.enabled);
		Press("Primary");
		// Placing uses one of the five blocks, and the placed block is a grounded building block,
		// not a pickup.
		Assert.Equal(4, Slot(1).Count);
		WorldBlock placed = All<WorldBlock>().Single(b => !b.isGhost && b.transform.position == new Vector3(0, 0, 3));
		Assert.Equal(0, placed.PickupCount);
		Assert.True(placed.Grounded);
		// Aimed at the sky, the ghost hides and nothing is placed.
		Look(0, 6);
		Assert.False(Ghost.renderer.enabled);
		Press("Primary");
		Assert.Equal(4, Slot(1).Count);
	}

	[Fact]
	public void GhostRefusesAnOccupiedCellAndSnapsToHalfUnits ()
	{
		TakeBlocks(5);
		Walk(0, 0, 0.3f);
		// Half a unit forward the ghost still snaps to whole units at z 3; PreciseFlat makes it
		// snap to half units, at 3.5.
		AssertNear(new Vector3(0, 0, 3), Ghost.transform.position);
		((InventoryBlock)Slot(1).QScript).PreciseFlat = true;
		Frames(1);
		AssertNear(new Vector3(0, 0, 3.5f), Ghost.transform.position);
		((InventoryBlock)Slot(1).QScript).PreciseFlat = false;
		Press("Primary");
		Hold("Secondary", 1);
		Frames(2);
		AssertNear(new Vector3(0, 0, 3), Ghost.transform.position);
		// With a block now placed at z 3 and Secondary held, the ghost sits on that occupied cell,
		// refuses to place and wears the GhostError material, so Primary leaves the count at 4.
		Assert.False(Ghost.CanPlace);
		Assert.Equal("GhostError", Ghost.renderer.material.name);
		Press("Primary");
		Assert.Equal(4, Slot(1).Count);
	}

	[Fact]
	public void UnsupportedBlocksFallAsPickups ()
	{
		Find<WorldBlock>("Pillar Top").TakeDamage(new BasicFunctions.DamageClass { None = 100 });
		// Damage of 100 makes the pillar top a pickup at once; the overhang follows within six
		// frames while the grounded bottom stays.
		Assert.Equal(1, Find<WorldBlock>("Pillar Top").PickupCount);
		Frames(6);
		Assert.Equal(1, Find<WorldBlock>("Overhang").PickupCount);
		Assert.Equal(0, Find<WorldBlock>("Pillar Bottom").PickupCount);
	}

	[Fact]
	public void SupportGroundsBlocksAndDropsAWholeClusterAfterATenthOfASecond ()
	{
		WorldBlock onLand = (WorldBlock)Object.Instantiate(Example.BlockPrefab, new Vector3(3, 0, 0), Quaternion.identity);
		// The block on the land at x 3 grounds itself by its own check, and the one at (2, 1, 5)
		// is no pickup yet.
		onLand.CheckIntegrity();
		Assert.True(onLand.Grounded);
		WorldBlock outer = (WorldBlock)Object.Instantiate(Example.BlockPrefab, new Vector3(2, 1, 5), Quaternion.identity);
		outer.CheckIntegrity();
		Assert.Equal(0, outer.PickupCount);
		Find<WorldBlock>("Pillar Top").TakeDamage(new BasicFunctions.DamageClass { None = 100 });
		Frames(4);
		// Still standing after four frames, the overhang falls on the fifth, taking the outer
		// block with it while the landed block stays.
		Assert.Equal(0, Find<WorldBlock>("Overhang").PickupCount);
		Frames(1);
		Assert.Equal(1, Find<WorldBlock>("Overhang").PickupCount);
		Assert.Equal(1, outer.PickupCount);
		Assert.Equal(0, onLand.PickupCount);
	}

	[Fact]
	public void DoorsOpenAndCloseAndFallWhenUnsupported ()
	{
		Door door = (Door)Object.Instantiate(Example.DoorPrefab, new Vector3(0, 0, 3), Quaternion.identity);
		door.CheckIntegrity();
		Look(0, -2);
		Press("Use");
		Frames(60);
		// One Use plays the door's Open animation to its end and a second plays it back to the
		// start.
		Assert.Equal(1, door.animation["Open"].normalizedTime);
		Press("Use");
		Frames(60);
		Assert.Equal(0, door.animation["Open"].normalizedTime);
		Door hanging = (Door)Object.Instantiate(Example.DoorPrefab, new Vector3(4, 2, 0), Quaternion.identity);
		hanging.CheckIntegrity();
		// A door at (4, 2, 0) has nothing beneath it, so its check makes it a pickup with a solid
		// collider, and gravity takes it below y 0 within 120 frames.
		Assert.Equal(1, hanging.PickupCount);
		Assert.False(hanging.collider.isTrigger);
		Frames(120);
		Assert.True(hanging.transform.position.y < 0);
	}

	[Fact]
	public void ThrownSpearSticksDealsDamageAndIsPickedUpAgain ()
	{
		Walk(-1, 0, 0);
		Walk(0, 0, 0);
		Walk(1, 0, 0);
		// The walk out and back fills slot 1 with spears; one is thrown at the overhang.
		Look(0, -0.5f);
		Press("Primary");
		Frames(20);
		WorldThrown spear = All<WorldThrown>().Single(s => s.Hit);
		Assert.Equal("Overhang", spear.transform.parent.name);
		Assert.True(spear.rigidbody.isKinematic);
		// The stuck spear becomes a child of the overhang with a kinematic rigidbody, and the hit
		// leaves the overhang's health at 40.
		Assert.Equal(40, Find<WorldBlock>("Overhang").Health);
		Assert.Equal(1, Slot(1).Count);
		// Aims at the spear, then takes it back with Use.
		Vector3 to = spear.transform.position - Camera.main.transform.position;
		float yaw = (float)(System.Math.Atan2(to.x, to.z) * 180 / System.Math.PI);
		float pitch = (float)(System.Math.Atan2(to.y, System.Math.Sqrt(to.x * to.x + to.z * to.z)) * 180 / System.Math.PI);
		// The yaw and pitch toward the spear in degrees are divided by 15, the turn of one mouse
		// step (two Mouse X steps give 30 in the last test).
		Look(yaw / 15, (pitch + 7.5f) / 15);
		Press("Use");
		Assert.Equal(2, Slot(1).Count);
		Assert.True(spear == null);
	}

	// Takes the debug tool lying behind the player and comes back, facing the pillar.
	DebugTool TakeDebugTool ()
	{
		Walk(0, 0, -1);
		Walk(0, 0, 1);
		return (DebugTool)Slot(1).QScript;
	}

	[Fact]
	public void HandheldFiresOncePerPressOrAutomatically ()
	{
		DebugTool tool = TakeDebugTool();
		Hold("Primary", 1);
		Frames(10);
		Hold("Primary", 0);
		// Holding Primary for ten frames without automatic fire renames once.
		Assert.Equal(1, Log.ToString().Split('\n').Count(l => l.StartsWith("Changed block name")));
		// Carried a while released, it fires at once when held, then once each five frames.
		tool.Automatic = 0.09f;
		Frames(60);
		Hold("Primary", 1);
		Frames(40);
		// Nine automatic shots: one on the frame Primary goes down and eight in the forty frames
		// after, one each five.
		Assert.Equal(1 + 9, Log.ToString().Split('\n').Count(l => l.StartsWith("Changed block name")));
	}

	[Fact]
	public void DebugToolRenamesTheAimedBlock ()
	{
		TakeDebugTool();
		GameObject top = Find("Pillar Top");
		Press("Primary");
		Assert.Equal("Block5", top.name);
		Press("Primary");
		// Each shot adds five to the pillar top's number: Block5, then Block10.
		Assert.Equal("Block10", top.name);
	}

	[Fact]
	public void HealthTakesDamageDiesAndHeals ()
	{
		Mechanics.Resistances.Blunt = 4;
		Mechanics.TakeDamage(new BasicFunctions.DamageClass { Blunt = 10, None = 3 });
		// Blunt 10 less resistance 4 gives 6, plus 3 untyped, so health goes from 100 to 91.
		Assert.Equal(91, Mechanics.Health);
		Mechanics.Heal(50);
		// Healing 50 stops at 100.
		Assert.Equal(100, Mechanics.Health);
		Mechanics.TakeDamage(new BasicFunctions.DamageClass { None = 100 });
		Assert.Contains("Player (UnityEngine.GameObject) Has died but no death code has been set!", Log.ToString());
	}

	[Fact]
	public void ResistanceNeverHealsAndCanHurtOffIgnoresDamage ()
	{
		Mechanics.Resistances.Heat = 5;
		Mechanics.TakeDamage(new BasicFunctions.DamageClass { Heat = 2, Sharp = 1 });
		// Heat 2 against resistance 5 counts as 0 rather than healing, so only Sharp 1 lands,
		// leaving 99.
		Assert.Equal(99, Mechanics.Health);
		Mechanics.CanHurt = false;
		Mechanics.TakeDamage(new BasicFunctions.DamageClass { None = 500 });
		Assert.Equal(99, Mechanics.Health);
		Assert.DoesNotContain("Has died", Log.ToString());
	}

	[Fact]
	public void MenusStopMovementAndLookAndFreeTheCursor ()
	{
		// The motor and both SurvivorMouse scripts, on the body and on the camera, are the
		// behaviours a menu turns off.
		Behaviour[] stopped = { (Behaviour)Player.GetComponent(typeof(CharacterMotor)), (Behaviour)Player.GetComponent(typeof(SurvivorMouse)), (Behaviour)Camera.main.GetComponent(typeof(SurvivorMouse)) };
		Press("Inv");
		Assert.True(Mechanics.InvOpen);
		Assert.All(stopped, b => Assert.False(b.enabled));
		Assert.False(Screen.lockCursor);
		// The open inventory draws a box as wide as the screen.
		Assert.Contains(Host.Drawing, d => d.Kind == "Box" && d.Rect.width == Screen.width);
		Press("Inv");
		Assert.All(stopped, b => Assert.True(b.enabled));
		Assert.True(Screen.lockCursor);
		Press("PauseMenu");
		Assert.Equal(new[] { "Return to Game", "Quit Game" }, Host.Drawing.Where(d => d.Text.Length > 2).Select(d => d.Text));
		Host.Frame(new Vector2(512, 525));
		// A frame given the point (512, 525) closes the pause menu, as Return to Game, and one at
		// (512, 600) asks the host to quit.
		Assert.False(Mechanics.InMenu);
		Press("PauseMenu");
		Host.Frame(new Vector2(512, 600));
		Assert.True(Host.QuitAsked);
	}

	[Fact]
	public void MouseTurnsTheBodyAndPitchesTheCameraWithinSixtyDegrees ()
	{
		Look(2, 0);
		AssertNear(new Vector3(0, 30, 0), Player.transform.eulerAngles);
		Look(0, 10);
		// Ten Mouse Y steps pitch up only to the 60-degree limit, read as 300 because Unity's
		// Euler angles run from 0 to 360.
		AssertNear(new Vector3(300, 0, 0), Camera.main.transform.localEulerAngles);
	}
}
