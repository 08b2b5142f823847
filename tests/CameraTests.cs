/*
 * Tests the camera and timer scripts: each test adds a script to a new object in the
 * PlayerMechanics scene, steps frames, and checks position, rotation or survival both early and
 * late.
 */
using UnityEngine;
using Xunit;

// Cameras and timers, added to an object of the scene.
public class CameraTests : Play
{
	public CameraTests () { Start(); }

	[Fact]
	public void SmoothFollowEasesBehindAndAboveItsTarget ()
	{
		GameObject camera = new GameObject("Follow");
		SmoothFollow follow = (SmoothFollow)camera.AddComponent(typeof(SmoothFollow));
		follow.target = Player.transform;
		Frames(1);
		// One frame in, the camera has only started to rise, so it eases toward its place rather
		// than jumping there.
		Assert.InRange(camera.transform.position.y, 0.1f, 1);
		Frames(300);
		AssertNear(new Vector3(0, 5.5f, -10), camera.transform.position);
		AssertNear(((Player.transform.position - camera.transform.position)).normalized, camera.transform.forward);
	}

	[Fact]
	public void SmoothLookAtTurnsTowardItsTarget ()
	{
		GameObject camera = new GameObject("Look");
		camera.transform.position = new Vector3(5, 0.5f, 0);
		SmoothLookAt look = (SmoothLookAt)camera.AddComponent(typeof(SmoothLookAt));
		look.target = Player.transform;
		Frames(1);
		// Yaw 270 faces the player from x 5, and turning from 0 the short way runs down through
		// 360, so one eased frame lands between 271 and 359.
		Assert.InRange(camera.transform.eulerAngles.y, 271, 359);
		Frames(100);
		AssertNear(new Vector3(0, 270, 0), camera.transform.eulerAngles);
		look.smooth = false;
		look.target = new GameObject("Behind").transform;
		look.target.position = new Vector3(5, 0.5f, -5);
		Frames(1);
		AssertNear(new Vector3(0, 0, -1), camera.transform.forward);
	}

	[Fact]
	public void LifeSpanAndTimedDestructorRemoveTheirObjectInTime ()
	{
		GameObject brief = new GameObject("Brief");
		brief.AddComponent(typeof(LifeSpan));
		GameObject timed = new GameObject("Timed");
		GameObject child = new GameObject("Child");
		child.transform.parent = timed.transform;
		((TimedObjectDestructor)timed.AddComponent(typeof(TimedObjectDestructor))).detachChildren = true;
		Frames(45);
		// Both objects are alive after 45 frames and gone after 55, and the detached child is
		// kept.
		Assert.True(brief && timed);
		Frames(10);
		Assert.False(brief || timed);
		Assert.True(child && child.transform.parent == null);
	}
}
