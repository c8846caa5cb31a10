// Stand-in for the Unity engine, which can't be had here: its value types and static services, with
// only the members that the game's scripts call. The host's part sets Input and Time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2( float x, float y )
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator -( Vector2 a, Vector2 b ) { return new Vector2( a.x - b.x, a.y - b.y ); }

		/// <summary>
		/// Compares exactly in this stub, unlike Unity, whose == on vectors treats nearly equal
		/// ones as equal.
		/// </summary>
		public static bool operator ==( Vector2 a, Vector2 b ) { return a.x == b.x && a.y == b.y; }

		public static bool operator !=( Vector2 a, Vector2 b ) { return !( a == b ); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public static readonly Vector3 zero = new Vector3( 0, 0, 0 ), right = new Vector3( 1, 0, 0 ), up = new Vector3( 0, 1, 0 ), forward = new Vector3( 0, 0, 1 );

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }

		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }

		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }

		public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }
	}

	public struct Quaternion
	{
		public static readonly Quaternion identity;
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1;
		}
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer in this stub, unlike Unity, which reports the platform the player
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
	}

	public static class Time
	{
		public static float time;
	}

	public static class Input
	{
		public static Vector3 mousePosition;

		public static bool mouseButtonHeld;

		/// <summary>
		/// True on the frame that the button goes down; the frame loop sets it.
		/// </summary>
		internal static bool mouseButtonDown;

		/// <summary>
		/// Always empty in this stub, so touchCount is 0, unlike Unity on a touch screen.
		/// </summary>
		public static Touch[] touches = new Touch[ 0 ];

		public static int touchCount { get { return touches.Length; } }

		/// <summary>
		/// Only button 0 is ever held in this stub; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton( int button ) { return button == 0 && mouseButtonHeld; }

		public static bool GetMouseButtonDown( int button ) { return button == 0 && mouseButtonDown; }
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;

		public static float Abs( float f ) { return Math.Abs( f ); }

		public static int Clamp( int value, int min, int max ) { return Math.Clamp( value, min, max ); }

		public static float Pow( float f, float p ) { return MathF.Pow( f, p ); }

		/// <summary>
		/// 1 for zero and above, else -1.
		/// </summary>
		public static float Sign( float f ) { return f >= 0 ? 1 : -1; }

		/// <summary>
		/// Rounds halves to even.
		/// </summary>
		public static int RoundToInt( float f ) { return (int)Math.Round( f ); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		/// <summary>
		/// The maximum is left out.
		/// </summary>
		public static int Range( int min, int max ) { return random.Next( min, max ); }
	}

	public static class Debug
	{
		public static void LogError( object message ) { Console.Error.WriteLine( message ); }

		public static void LogWarning( object message ) { Console.Error.WriteLine( message ); }
	}

	/// <summary>
	/// Keeps its values in a file in the working folder, written on each change.
	/// </summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";

		static Dictionary<string, int> values = File.Exists( file ) ? File.ReadAllLines( file ).Select( l => l.Split( '=' ) ).ToDictionary( p => p[ 0 ], p => int.Parse( p[ 1 ] ) ) : new Dictionary<string, int>();

		public static bool HasKey( string key ) { return values.ContainsKey( key ); }

		public static int GetInt( string key ) { return values.GetValueOrDefault( key ); }

		public static void SetInt( string key, int value ) { values[ key ] = value; Save(); }

		public static void DeleteKey( string key ) { values.Remove( key ); Save(); }

		public static void Save() { File.WriteAllLines( file, values.Select( p => p.Key + "=" + p.Value ) ); }
	}

	public class GUILayoutOption { }

	public static class GUILayout
	{
		/// <summary>
		/// Width and Height ignore their argument here, unlike Unity, whose option carries the
		/// size.
		/// </summary>
		public static GUILayoutOption Width( float width ) { return new GUILayoutOption(); }

		public static GUILayoutOption Height( float height ) { return new GUILayoutOption(); }
	}
}
