using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the example's scene with its public builder and plays it as the example does.
public abstract class Play
{
	protected GameObject Player;
	protected readonly StringWriter Log = new StringWriter();

	protected void Start (string scene = "PlayerMechanics")
	{
		Player = Example.BuildScene(scene);
		Console.SetOut(Log);
		Host.Frame();
	}
	protected static void Frames (int n) { for (int i = 0; i < n; i++) Host.Frame(); }
	protected static void Hold (string name, float value) { Host.SetInput(name, value); Host.Frame(); }
	protected static void Press (string name) { Hold(name, 1); Hold(name, 0); }
	protected void Walk (float x, float y, float z)
	{
		((CharacterController)Player.GetComponent(typeof(CharacterController))).Move(new Vector3(x, y, z));
		Host.Frame();
	}
	protected static GameObject Find (string name) { return Host.ActiveObjects.FirstOrDefault(g => g.name == name); }
	protected static T Find<T> (string name) where T : Component { return (T)Find(name).GetComponent(typeof(T)); }
	protected static T[] All<T> () where T : Component { return Host.ActiveObjects.Select(g => (T)g.GetComponent(typeof(T))).Where(c => c != null).ToArray(); }
	protected PlayerMechanics Mechanics { get { return (PlayerMechanics)Player.GetComponent(typeof(PlayerMechanics)); } }
	protected static void AssertNear (Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
	}

	// Turns the body and pitches the camera by whole steps of Mouse X and Mouse Y.
	protected static void Look (float mouseX, float mouseY)
	{
		Hold("Mouse X", mouseX);
		Hold("Mouse X", 0);
		Hold("Mouse Y", mouseY);
		Hold("Mouse Y", 0);
	}
}
