/*
 * Drives PlayerScript on the PlayerScript scene: Act1 to Act3 select the slots of ActiveInventory,
 * the selected item's ActionScript receives the fire and select inputs, Use activates the aimed
 * item and the items it links to, and LinkTool, GetHit and BlockScript's grounding change the
 * scene's switches and stones. The Recorder test double takes an item's place as ActionScript to
 * show which calls arrive.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The player rig of PlayerScript.
public class ScriptTests : Play
{
	public ScriptTests () { Start("PlayerScript"); }

	PlayerScript Script { get { return (PlayerScript)Player.GetComponent(typeof(PlayerScript)); } }
	/// <summary>
	/// Act1 to Act3 select indices 0 to 2, so Tool is the instance made for the second slot.
	/// </summary>
	GameObject Tool { get { return Script.ActiveInventory[1].RealItem; } }
	/// <summary>
	/// Each read presses Act2 again, which steps two frames; reselecting keeps the same instance,
	/// as the first test shows.
	/// </summary>
	LinkTool Linker { get { Press("Act2"); return (LinkTool)Tool.GetComponent(typeof(LinkTool)); } }

	// Records which of its inputs reached it.
	class Recorder : ActionBase
	{
		public List<string> Calls = new List<string>();
		public override void BecomeActive (PlayerScript Owner) { Calls.Add("Active"); }
		public override void FirePrimary () { Calls.Add("Primary"); }
		public override void FireSecondary () { Calls.Add("Secondary"); }
		public override void FireTertiary () { Calls.Add("Tertiary"); }
		public override void SelectUp () { Calls.Add("Up"); }
		public override void SelectDown () { Calls.Add("Down"); }
	}

	[Fact]
	public void SlotsCloneTemplatesAnewAndShowTheBuildGhost ()
	{
		GameObject ghost = Script.Ghost;
		Assert.True(((Collider)ghost.GetComponent(typeof(Collider))).isTrigger);
		// Layer 2 is the one DefaultRaycastLayers leaves out, so raycasts pass through the ghost.
		Assert.Equal(2, ghost.layer);
		Assert.Equal("Ghost", ghost.tag);
		Assert.Equal("Ghost", ghost.renderer.material.name);
		AssertNear(new Vector3(0, 1, 1), Find("Pivot(Clone)").transform.position);
		Press("Act2");
		Assert.True(ghost == null);
		Assert.Null(Find("Pivot(Clone)"));
		GameObject tool = Tool;
		Assert.NotNull(tool);
		Press("Act1");
		Press("Act2");
		Assert.Same(tool, Tool);
		// Going back to slot 2 returns the same tool, while leaving slot 1 destroyed the ghost and
		// returning to it makes a new one.
		Assert.True(Script.Ghost == null);
		Press("Act1");
		Assert.NotNull(Script.Ghost);
		// An entry with an instance and no prefab, which Start keeps, is selected as it is.
		GameObject held = new GameObject("Held");
		Recorder recorder = (Recorder)held.AddComponent(typeof(Recorder));
		((ItemBase)held.AddComponent(typeof(ItemBase))).ActionScript = recorder;
		Script.ActiveInventory[2] = new StoredItem { RealItem = held };
		Press("Act3");
		// Only BecomeActive reached it, once.
		Assert.Equal(new[] { "Active" }, recorder.Calls);
	}

	[Fact]
	public void InputsReachTheActiveItemsActionScript ()
	{
		Press("Act2");
		Recorder recorder = (Recorder)Tool.AddComponent(typeof(Recorder));
		((ItemBase)Tool.GetComponent(typeof(ItemBase))).ActionScript = recorder;
		Press("Primary");
		Press("Secondary");
		Press("Tertiary");
		Press("Select");
		Hold("Select", -1);
		// Select held at 1 gives SelectUp and at -1 gives SelectDown.
		Assert.Equal(new[] { "Primary", "Secondary", "Tertiary", "Up", "Down" }, recorder.Calls);
	}

	[Fact]
	public void UseActivatesTheItemAndItsLinks ()
	{
		Press("Use");
		Assert.Contains("Switch A was activated by Player", Log.ToString());
		// One Use on Switch A also activates Switch B, which Switch A is linked to.
		Assert.Contains("Switch B was activated by Player", Log.ToString());
		// Use on the empty sky then reaches nothing.
		Look(0, 4);
		Press("Use");
		// The count stays at one, so the second Use reached nothing.
		Assert.Equal(1, Log.ToString().Split('\n').Count(l => l.StartsWith("Switch A was activated")));
	}

	[Fact]
	public void NothingIsActivatedOutOfReachOrOnADrop ()
	{
		Find<ItemBase>("Switch A").IsDrop = true;
		Press("Use");
		Find<ItemBase>("Switch A").IsDrop = false;
		Walk(0, 0, -1.8f);
		Press("Use");
		// Neither a drop nor an item 1.8 units farther back is activated.
		Assert.DoesNotContain("activated", Log.ToString());
	}

	[Fact]
	public void LinkToolLinksTheStoredItem ()
	{
		GameObject a = Find("Switch A"), b = Find("Switch B");
		// Nothing aimed at, or land that is no item, is passed over.
		Linker.UseTool(Player, null, Vector3.zero, Vector3.zero);
		Linker.UseAltTool(Player, null, Vector3.zero, Vector3.zero);
		Linker.UseTool(Player, Find("Land"), Vector3.zero, Vector3.zero);
		Linker.UseTool(Player, a, Vector3.zero, Vector3.zero);
		Linker.UseAltTool(Player, b, Vector3.zero, Vector3.zero);
		// UseTool stores Switch A and UseAltTool then links it into Switch B's Links.
		Assert.Equal(new[] { a }, Find<ItemBase>("Switch B").Links);
	}

	[Fact]
	public void LinkToolUnlinksAPairAlreadyLinked ()
	{
		LinkTool linker = Linker;
		linker.UseTool(Player, Find("Switch B"), Vector3.zero, Vector3.zero);
		linker.UseAltTool(Player, Find("Switch A"), Vector3.zero, Vector3.zero);
		// Linking the already linked pair again removes the link from Switch A.
		Assert.Empty(Find<ItemBase>("Switch A").Links);
	}

	[Fact]
	public void HitsLowerHealthAndADyingBlockTakesItsUnsupportedNeighbour ()
	{
		ItemBase a = Find<ItemBase>("Switch A");
		a.GetHit(30, DamageType.Blunt);
		Assert.Equal(70, a.Health);
		a.CanHurt = false;
		a.GetHit(30, DamageType.Blunt);
		// 30 Blunt takes health from 100 to 70, and with CanHurt off the same hit changes nothing.
		Assert.Equal(70, a.Health);
		ItemBase b = Find<ItemBase>("Switch B");
		b.Drops = new[] { Player.transform };
		b.GetHit(200, DamageType.Sharp);
		Frames(1);
		Assert.NotNull(Find("Switch B"));
		Find<ItemBase>("Lower Stone").GetHit(100, DamageType.Blunt);
		Frames(1);
		Assert.Null(Find("Lower Stone"));
		Assert.NotNull(Find("Upper Stone"));
		Frames(6);
		// Lower Stone is gone within a frame, and Upper Stone, left without support, follows
		// within six more.
		Assert.Null(Find("Upper Stone"));
	}

	[Fact]
	public void AnItemThatCannotDieStopsAtZero ()
	{
		ItemBase a = Find<ItemBase>("Switch A");
		a.CanDie = false;
		a.GetHit(500, DamageType.None);
		// 500 damage stops health at 0, and the item still exists a frame later.
		Assert.Equal(0, a.Health);
		Frames(1);
		Assert.NotNull(Find("Switch A"));
	}

	[Fact]
	public void OlderBlocksStayWhileGroundedAndBreakWithout ()
	{
		BlockScript lower = Find<BlockScript>("Lower Stone"), upper = Find<BlockScript>("Upper Stone");
		Assert.True(lower.Grounded);
		upper.OnSpawn();
		// OnSpawn finds Lower Stone below and links to it, so Upper Stone stays; moved to (5, 3,
		// 5) with nothing beneath, its next OnSpawn leaves it unsupported and it breaks within a
		// frame.
		Assert.Contains(lower, upper.GroundLinks);
		Frames(1);
		Assert.NotNull(Find("Upper Stone"));
		upper.transform.position = new Vector3(5, 3, 5);
		upper.OnSpawn();
		Frames(1);
		Assert.Null(Find("Upper Stone"));
	}

	[Fact]
	public void PauseFreesTheCursorAndTheReticuleIsDrawnAroundTheCentre ()
	{
		Assert.True(Screen.lockCursor);
		Press("PauseMenu");
		Assert.False(Screen.lockCursor);
		Rect[] bars = Host.Drawing.Where(d => d.Kind == "Texture").Select(d => d.Rect).ToArray();
		Assert.Equal(4, bars.Length);
		// The two centres along x add up to the screen width, so they lie equally far either side
		// of width / 2; the pair along y does the same about height / 2.
		Assert.Equal(Screen.width, bars[0].x + bars[0].width / 2 + bars[1].x + bars[1].width / 2);
		Assert.Equal(Screen.height, bars[2].y + bars[2].height / 2 + bars[3].y + bars[3].height / 2);
		Press("PauseMenu");
		Assert.True(Screen.lockCursor);
	}

	[Fact]
	public void ToolIsShownOnlyWhileEquipped ()
	{
		Press("Act2");
		Assert.True(Tool.activeSelf);
		ToolScript tool = (ToolScript)Tool.GetComponent(typeof(ToolScript));
		tool.Equipped = false;
		tool.CheckEquipped();
		// CheckEquipped hides the tool object once Equipped is false.
		Assert.False(Tool.activeSelf);
	}
}
