// Stand-in for the Unity engine: input, screen and time, as static state that the player sets
// each frame. The mouse and touches count y up from the bottom of the screen, as the engine does.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>A touch also acts as the left mouse button at the first finger, as the engine does by default.</summary>
	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool[] held = new bool[5];
		internal static bool[] pressed = new bool[5];
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Touch[] touches = new Touch[0];

		static bool touching { get { return touches.Length > 0 && touches[0].phase != TouchPhase.Ended; } }

		public static Vector3 mousePosition { get { return touching ? (Vector3)touches[0].position : mouse; } }
		public static bool GetMouseButton(int button) { return held[button] || (button == 0 && touching); }
		public static bool GetMouseButtonDown(int button) { return pressed[button] || (button == 0 && touching && touches[0].phase == TouchPhase.Began); }

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Time
	{
		public static float deltaTime = 1f / 60f;
		public static float fixedDeltaTime = 1f / 60f;
		/// <summary>Seconds since the player started.</summary>
		internal static float time;
	}
}
