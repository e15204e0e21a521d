/*
 * Drives the lunar rover scene with the example's own input commands and checks what its wheel
 * colliders, wheel models, smoke emitters and follow camera show afterwards. The helpers find
 * objects under the rover by their scene paths. Drive sets both axes and then runs one frame, so
 * each assertion reads the state that single frame left behind. Every test starts the crater level
 * afresh through Game.Start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The lunar rover and the camera that follows it.
public class CraterTests
{
	static WheelCollider Wheel(string name) { return Game.Get<WheelCollider>("Lunohod/collider" + name); }
	static Transform WheelModel(string name) { return Game.Obj("Lunohod/wheel" + name).transform; }
	/// <summary>
	/// True only when every object tagged for smoke is emitting; with no such objects All returns
	/// true.
	/// </summary>
	static bool Smoking { get { return GameObject.FindGameObjectsWithTag("smokes").All(s => s.GetComponent<ParticleEmitter>().emit); } }

	/// <summary>
	/// Vectors are compared by distance, under a hundredth, because the camera values come from a
	/// follow that settles over many frames.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
	}

	static void Drive(float vertical, float horizontal)
	{
		Game.Run("axis Vertical " + vertical, "axis Horizontal " + horizontal, "frames 1");
	}

	[Fact]
	public void RoverDrivesWithTheAxesSmokesWhileDrivingAndF5GoesBackToTown()
	{
		Game.Start("level_1_crater");
		Assert.Equal(new Vector3(0, -0.3f, 0), Game.Get<Rigidbody>("Lunohod").centerOfMass);
		Drive(0, 0);
		Assert.False(Smoking);
		Assert.Equal(50f, Wheel("R3").brakeTorque);

		// Full throttle with no steering gives every wheel checked 15 of motor torque and releases
		// its brake, where idle holds 50.
		Drive(1, 0);
		Assert.True(Smoking);
		foreach (string name in new[] { "L0", "L3", "R0", "R3" })
		{
			Assert.Equal(15f, Wheel(name).motorTorque);
			Assert.Equal(0f, Wheel(name).brakeTorque);
		}
		Assert.Equal(0.47f, WheelModel("L2").position.y, 4);

		Drive(0, 0);
		Assert.False(Smoking);
		Game.Run("key F5", "frames 1");
		Assert.Equal("centralScene", Engine.loadedLevel);
	}

	[Fact]
	public void EngineForceFollowsSteeringAndBrakesAWheelTurningAgainstTheThrottle()
	{
		Game.Start("level_1_crater");
		Drive(0, -1);
		// Full left steer alone drives the two sides against each other, -3 on the left and 3 on
		// the right, with a small brake and almost no sideways grip on the left.
		Assert.Equal(-3f, Wheel("L0").motorTorque);
		Assert.Equal(3f, Wheel("R0").motorTorque);
		Assert.Equal(0.003f, Wheel("L0").brakeTorque);
		Assert.Equal(0.001f, Wheel("L0").sidewaysFriction.stiffness, 4);

		Drive(1, 1);
		// Full throttle with full right steer halves the straight torque on the left, 7.5 of 15,
		// and reverses it on the right, where brake and grip rise.
		Assert.Equal(7.5f, Wheel("L1").motorTorque);
		Assert.Equal(-7.5f, Wheel("R1").motorTorque);
		Assert.Equal(0.5f, Wheel("R1").brakeTorque);
		Assert.Equal(0.015f, Wheel("R1").sidewaysFriction.stiffness, 4);

		Drive(0, 0.5f);
		Assert.Equal(0.501f, Wheel("L1").sidewaysFriction.stiffness, 4);
		// With the steering back at zero, the grip from the last steered frame stays at 0.501.
		Drive(0, 0);
		Assert.Equal(0.501f, Wheel("L1").sidewaysFriction.stiffness, 4);

		// The left front wheel spins forward at 10 rpm while the throttle is reversed, so only
		// that wheel is braked at 50; its neighbour, at 0 rpm, is not.
		Game.Run("set Lunohod/colliderL0 WheelCollider.rpm 10");
		Drive(-1, 0);
		Assert.Equal(50f, Wheel("L0").brakeTorque);
		Assert.Equal(0f, Wheel("L1").brakeTorque);
	}

	[Fact]
	public void WheelsSpinWithTheGroundedAverageAndHangWhenAirborne()
	{
		Game.Start("level_1_crater");
		Game.Run("set Lunohod/colliderL0 WheelCollider.rpm 60", "set Lunohod/colliderL1 WheelCollider.rpm 100",
			"set Lunohod/colliderL1 WheelCollider.isGrounded false", "frames 1");
		// Grounded L0, L2 and L3 average 20 rpm: 2.4 degrees a frame, on every left wheel.
		Assert.Equal(2.4f, WheelModel("L3").localRotation.eulerAngles.x, 3);
		// No rpm is set on the right side, so its models do not turn.
		Assert.Equal(0f, WheelModel("R3").localRotation.eulerAngles.x, 3);
		// The airborne L1 model hangs 0.1 below its rest position, while the grounded L0 keeps its
		// height.
		Assert.Equal(-0.1f, WheelModel("L1").localPosition.y, 4);
		Assert.Equal(0.47f, WheelModel("L0").position.y, 4);

		foreach (string name in new[] { "L0", "L2", "L3" })
			Game.Run("set Lunohod/collider" + name + " WheelCollider.isGrounded false");
		Game.Run("frames 1");
		// None grounded: all four average 40 rpm, 4.8 degrees more.
		Assert.Equal(7.2f, WheelModel("L2").localRotation.eulerAngles.x, 3);

		// Each wheel spins about the yaw it rests at.
		WheelModel("L0").localRotation = Quaternion.Euler(0, 30, 0);
		WheelModel("R0").localRotation = Quaternion.Euler(0, 150, 0);
		// Awake is called again so the manager takes the new yaws as the rest pose; after one
		// frame the spin still keeps them.
		Game.Call(Game.Get<lunahodMng.lunahodMng>("Lunohod"), "Awake");
		Game.Run("frames 1");
		Assert.Equal(30, WheelModel("L0").localRotation.eulerAngles.y, 3);
		Assert.Equal(150, WheelModel("R0").localRotation.eulerAngles.y, 3);
	}

	[Fact]
	public void CameraFollowsAtItsDistanceHeightAndSideAngle()
	{
		Game.Start("level_1_crater");
		Transform rover = Game.Obj("Lunohod").transform, camera = Game.Obj("Camera").transform;
		Game.Run("frames 200");
		// After 200 frames the camera sits 10 units from the rover horizontally, at 45 degrees to
		// its side (7.071 on each axis), and looks at it.
		Near(new Vector3(-7.071f, 7.5f, -7.071f), camera.position);
		Near((rover.position - camera.position).normalized, camera.forward);

		rover.eulerAngles = new Vector3(0, 90, 0);
		rover.position = new Vector3(5, 1, 0);
		Game.Run("frames 300");
		// At yaw 90 the offset turns with the rover: (-7.071, -7.071) on x and z becomes (-7.071,
		// 7.071), added to the rover's new position.
		Near(new Vector3(5 - 7.071f, 8, 7.071f), camera.position);
		Near((rover.position - camera.position).normalized, camera.forward);
	}
}
