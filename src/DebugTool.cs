/*
 * On primary fire, calls the owner's CameraTrace(10) and renames any hit WorldBlock to "Block"
 * plus a counter that starts at 5 and grows by 5 per rename.
 */
using UnityEngine;

public class DebugTool : InventoryHandheld
{
	int NewName = 5;

	public override void FirePrimary ()
	{
		BasicFunctions.TraceObject HitResult = Owner.CameraTrace(10);
		WorldBlock Result = null;
		if (HitResult.HitObject != null)
		{
			Result = (WorldBlock)HitResult.HitObject.GetComponent(typeof(WorldBlock));
			if (Result != null)
			{
				Result.name = "Block" + NewName;
				Debug.Log("Changed block name to " + Result.name);
				NewName += 5;
			}
		}
	}
}
