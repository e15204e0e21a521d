// Stand-in for the rest of Unity's engine that the scripts call: Time, Input, Application, Debug, WWW,
// attributes, colliders, rigid body, wheels, particles, animation, camera and meshes. No physics and no
// rendering: a wheel's rpm and ground contact are plain values that the host sets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime { get { return Engine.Step; } }
		public static float fixedDeltaTime { get { return Engine.Step; } }
	}

	public enum KeyCode { None, F5, LeftControl, RightControl }

	/// <summary>Input that the host sets: held axes and keys, and buttons or keys that go down or up in the next frame.</summary>
	public static class Input
	{
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<int> mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
		public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
		public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		internal static void EndFrame()
		{
			mouseDown.Clear();
			mouseUp.Clear();
			keysUp.Clear();
		}
	}

	public static class Application
	{
		/// <summary>The level is loaded at the end of the current frame.</summary>
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
	}

	public static class Debug
	{
		/// <summary>Where log lines go; the console unless the host points it elsewhere.</summary>
		public static Action<string> Output = Console.WriteLine;
		public static void Log(object message) { Output(message == null ? "Null" : message.ToString()); }
	}

	public static class LayerMask
	{
		public static int NameToLayer(string name) { return name == "Default" ? 0 : -1; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	/// <summary>Reads file:// addresses at once; any other address sets error.</summary>
	public class WWW
	{
		public readonly byte[] bytes;
		public readonly string error;
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			if (!url.StartsWith("file://"))
			{
				error = "Unsupported address: " + url;
				return;
			}
			try { bytes = File.ReadAllBytes(url.Substring("file://".Length)); }
			catch (Exception e) { error = e.Message; }
		}
	}

	public class Camera : Behaviour { }
	public class Collider : Component { }
	public class BoxCollider : Collider { }

	public class Rigidbody : Component
	{
		public Vector3 centerOfMass;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

	public struct WheelHit
	{
		public Vector3 point;
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float motorTorque, brakeTorque, rpm;
		public bool isGrounded = true;
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1 };

		/// <summary>The contact lies radius below the collider's centre while the wheel is grounded.</summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			if (isGrounded) hit.point = transform.position - Vector3.up * radius;
			return isGrounded;
		}
	}

	public enum WrapMode { Once = 1, Loop = 2 }

	public class AnimationState
	{
		public string name;
		public float length, time;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode = WrapMode.Once;
		/// <summary>The message the clip's event sends when it ends, if any.</summary>
		public string endEvent;
	}

	/// <summary>Plays clips in time; a clip that is not looping stops at its end and sends its end event.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] { get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; } }
		public IEnumerable<AnimationState> States { get { return states.Values; } }

		public void AddClip(string name, float length, string endEvent = null)
		{
			states[name] = new AnimationState { name = name, length = length, endEvent = endEvent };
		}

		/// <summary>Starts the clip and stops the others on its layer.</summary>
		public void Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return;
			foreach (AnimationState o in states.Values)
				if (o.layer == s.layer) o.enabled = false;
			s.enabled = true;
			s.time = 0;
		}

		/// <summary>No blending here: the clip plays as with Play.</summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }

		void Update()
		{
			foreach (AnimationState s in new List<AnimationState>(states.Values))
			{
				if (!s.enabled) continue;
				s.time += Time.deltaTime;
				if (s.wrapMode == WrapMode.Loop || s.time < s.length - 1e-4f) continue;
				s.enabled = false;
				if (s.endEvent != null) gameObject.SendMessage(s.endEvent);
			}
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
}
