// Stand-in for the Unity engine's Input (touches, keys, mouse, acceleration) for this project's
// build: every value is what the host set for the current frame through StandIn.HostInput.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public struct AccelerationEvent
	{
		public Vector3 acceleration;
		public float deltaTime;
	}

	public enum KeyCode
	{
		None, Backspace, Return, Escape, Space, LeftControl, RightControl, KeypadPlus, KeypadMinus,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		F1, F2, UpArrow, DownArrow, LeftArrow, RightArrow
	}

	public static class Input
	{
		public static Touch[] touches { get { return HostInput.Touches.ToArray(); } }
		public static int touchCount { get { return HostInput.Touches.Count; } }
		public static Touch GetTouch(int index) { return HostInput.Touches[index]; }

		public static bool GetKey(KeyCode key) { return HostInput.Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return HostInput.Down.Contains(key); }
		/// <summary>Keys and mouse buttons, as in Unity.</summary>
		public static bool anyKey { get { return HostInput.Held.Count > 0 || HostInput.MouseHeld; } }
		public static bool anyKeyDown { get { return HostInput.Down.Count > 0 || HostInput.MouseDown; } }

		public static Vector3 mousePosition { get { return HostInput.MousePosition; } }
		public static bool GetMouseButtonUp(int button) { return button == 0 && HostInput.MouseUp; }
		/// <summary>Mouse X/Y are the frame's mouse movement in pixels times 0.1; the wheel as set.</summary>
		public static float GetAxis(string axis)
		{
			if (axis == "Mouse X") return HostInput.MouseDelta.x * 0.1f;
			if (axis == "Mouse Y") return HostInput.MouseDelta.y * 0.1f;
			if (axis == "Mouse ScrollWheel") return HostInput.Scroll;
			return 0f;
		}

		public static Vector3 acceleration { get { return HostInput.Acceleration; } }
		/// <summary>One sample a frame, of the frame's length.</summary>
		public static int accelerationEventCount { get { return 1; } }
		public static AccelerationEvent GetAccelerationEvent(int index)
		{
			return new AccelerationEvent { acceleration = HostInput.Acceleration, deltaTime = Time.deltaTime };
		}
	}
}

namespace StandIn
{
	/// <summary>The input the host sets for the next frame; one-frame events clear after it.</summary>
	public static class HostInput
	{
		public static readonly List<UnityEngine.Touch> Touches = new List<UnityEngine.Touch>();
		public static readonly HashSet<UnityEngine.KeyCode> Held = new HashSet<UnityEngine.KeyCode>();
		public static readonly HashSet<UnityEngine.KeyCode> Down = new HashSet<UnityEngine.KeyCode>();
		public static bool MouseHeld, MouseDown, MouseUp;
		public static UnityEngine.Vector3 MousePosition, MouseDelta, Acceleration;
		public static float Scroll;
		/// <summary>Typed text for the focused text field.</summary>
		public static string Typed = string.Empty;

		internal static void Reset()
		{
			Touches.Clear(); Held.Clear(); Down.Clear();
			MouseHeld = MouseDown = MouseUp = false;
			MousePosition = MouseDelta = Acceleration = UnityEngine.Vector3.zero;
			Scroll = 0f;
			Typed = string.Empty;
		}

		internal static void EndFrame()
		{
			Touches.Clear(); Down.Clear();
			MouseDown = MouseUp = false;
			MouseDelta = UnityEngine.Vector3.zero;
			Scroll = 0f;
			Typed = string.Empty;
		}

		/// <summary>A key pressed this frame and held until released.</summary>
		public static void Press(UnityEngine.KeyCode key)
		{
			Down.Add(key);
			Held.Add(key);
		}
		public static void Release(UnityEngine.KeyCode key)
		{
			Held.Remove(key);
		}

		/// <summary>One finger (id 0) for the frame, with mouse button 0 following it.</summary>
		public static void Finger(UnityEngine.TouchPhase phase, UnityEngine.Vector2 position, UnityEngine.Vector2 delta, int fingerId = 0)
		{
			Touches.Add(new UnityEngine.Touch { fingerId = fingerId, phase = phase, position = position, deltaPosition = delta });
			if (fingerId != 0) return;
			MouseDelta = new UnityEngine.Vector3(delta.x, delta.y, 0);
			MousePosition = new UnityEngine.Vector3(position.x, position.y, 0);
			if (phase == UnityEngine.TouchPhase.Began) { MouseDown = true; MouseHeld = true; }
			if (phase == UnityEngine.TouchPhase.Ended) { MouseUp = true; MouseHeld = false; }
		}
	}
}
