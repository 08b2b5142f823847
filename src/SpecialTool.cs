using UnityEngine;

// This is an empty special tool, should be extended by all.
public class SpecialTool : MonoBehaviour
{
	/// <summary>
	/// Subclasses override these. The base versions only log, so a tool that lacks an override
	/// shows up in the console.
	/// </summary>
	public virtual void UseTool (GameObject User, GameObject HitObject, Vector3 HitLoc, Vector3 HitNormal)
	{
		Debug.Log("=============== DEFALUT USE TOOL =======================");
	}
	public virtual void UseAltTool (GameObject User, GameObject HitObject, Vector3 HitLoc, Vector3 HitNormal)
	{
		Debug.Log("=============== DEFALUT ALT USE TOOL =======================");
	}
}
