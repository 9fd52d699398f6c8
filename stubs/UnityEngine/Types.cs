// Stand-in for Unity's value types and enums (Vector2, Vector3, Color, Mathf, Touch, KeyCode ...).
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }

		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }

		public static float Distance (Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d)
		{
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public override string ToString ()
		{
			return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color (float r, float g, float b) : this (r, g, b, 1)
		{
		}

		public static Color white { get { return new Color (1, 1, 1, 1); } }

		public static Color red { get { return new Color (1, 0, 0, 1); } }

		public static Color green { get { return new Color (0, 1, 0, 1); } }

		public static Color cyan { get { return new Color (0, 1, 1, 1); } }

		public static Color gray { get { return new Color (0.5f, 0.5f, 0.5f, 1); } }

		public static Color Lerp (Color a, Color b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public override string ToString ()
		{
			return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public static class Mathf
	{
		public const float PI = 3.1415927f;

		public static float Clamp01 (float value)
		{
			return value < 0 ? 0 : (value > 1 ? 1 : value);
		}

		public static float Clamp (float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static int Clamp (int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static int RoundToInt (float f)
		{
			return (int)Math.Round (f);
		}

		public static int CeilToInt (float f)
		{
			return (int)Math.Ceiling (f);
		}

		public static float Floor (float f)
		{
			return (float)Math.Floor (f);
		}

		public static float Max (float a, float b)
		{
			return a > b ? a : b;
		}

		public static float Lerp (float a, float b, float t)
		{
			return a + (b - a) * Clamp01 (t);
		}

		public static float Sin (float f)
		{
			return (float)Math.Sin (f);
		}
	}

	public struct Touch
	{
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	/// <summary>
	/// Only the names match Unity's KeyCode, whose numeric values differ.
	/// </summary>
	public enum KeyCode { None, V, F2, LeftControl }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
