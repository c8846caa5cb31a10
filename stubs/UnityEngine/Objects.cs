// Stand-in for the Unity engine, which can't be had here: the scene's objects and components, with
// only the members that the game's scripts call, and the frame loop that the engine runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MissingReferenceException : Exception
	{
		public MissingReferenceException( string message ) : base( message ) { }
	}

	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool( Object o )
		{
			return !ReferenceEquals( o, null ) && !o.destroyed;
		}

		internal void Check()
		{
			if ( destroyed ) throw new MissingReferenceException( "This " + GetType().Name + " is destroyed, yet it is still used." );
		}

		/// <summary>
		/// Carries out a Destroy at the end of the frame.
		/// </summary>
		internal virtual void Remove()
		{
			destroyed = true;
		}

		/// <summary>
		/// Clones a GameObject with its components and their field values; each clone's Renderer gets a
		/// Material of its own.
		/// </summary>
		public static Object Instantiate( Object original )
		{
			GameObject source = (GameObject)original;
			GameObject clone = new GameObject( source.name + "(Clone)" );

			clone.transform.position = source.transform.position;

			foreach ( Component c in source.components.Skip( 1 ) )
			{
				Component copy = (Component)c.MemberwiseClone();
				copy.owner = clone;

				if ( copy is Renderer r ) r.material = new Material { color = r.material.color };

				clone.components.Add( copy );
			}

			return clone;
		}

		public static Object Instantiate( Object original, Vector3 position, Quaternion rotation )
		{
			GameObject clone = (GameObject)Instantiate( original );
			clone.transform.position = position;

			return clone;
		}

		public static void Destroy( Object obj )
		{
			Engine.pending.Add( obj );
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		bool active = true;

		/// <summary>
		/// A new GameObject is in the running scene.
		/// </summary>
		public GameObject( string name )
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.scene.Add( this );
		}

		public Transform transform { get { Check(); return (Transform)components[ 0 ]; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && ( !transform.parent || transform.parent.gameObject.activeInHierarchy ); } }

		public void SetActive( bool value )
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.owner = this;
			components.Add( c );

			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			Check();

			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Calls the method of that name on every script of this GameObject that has one.
		/// </summary>
		public void SendMessage( string methodName, object value = null )
		{
			foreach ( MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray() )
			{
				b.Call( methodName, value );
			}
		}

		/// <summary>
		/// Destroys the children, then every component, and leaves the scene and the parent.
		/// </summary>
		internal override void Remove()
		{
			if ( destroyed ) return;

			foreach ( Transform child in transform.children.ToArray() )
			{
				child.owner.Remove();
			}
			transform.parent = null;

			foreach ( Component c in components )
			{
				c.destroyed = true;
			}
			destroyed = true;
			Engine.scene.Remove( this );
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { Check(); return owner; } }

		public Transform transform { get { return gameObject.transform; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Collider collider { get { return GetComponent<Collider>(); } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		/// <summary>
		/// Takes the component off its GameObject, which then sends it no more messages.
		/// </summary>
		internal override void Remove()
		{
			destroyed = true;
			owner.components.Remove( this );
		}
	}

	/// <summary>
	/// Keeps the world position; children move with their parent, and a new parent keeps the world
	/// position.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();

		Transform parentTransform;

		Vector3 worldPosition;

		public Vector3 position
		{
			get { return worldPosition; }
			set
			{
				foreach ( Transform child in children )
				{
					child.position += value - worldPosition;
				}
				worldPosition = value;
			}
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if ( parentTransform != null ) parentTransform.children.Remove( this );
				parentTransform = value;
				if ( value != null ) value.children.Add( this );
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild( int index )
		{
			return children[ index ];
		}

		public IEnumerator GetEnumerator()
		{
			return children.GetEnumerator();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		internal void Call( string methodName, object value )
		{
			MethodInfo method = GetType().GetMethod( methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );

			if ( method != null ) method.Invoke( this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null );
		}
	}

	public class Material
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public struct Bounds
	{
		public Vector3 center;
	}

	/// <summary>
	/// A box one unit wide and high around its GameObject's position, as a tile's is.
	/// </summary>
	public class Collider : Component
	{
		public Bounds bounds { get { return new Bounds { center = transform.position }; } }
	}

	public class AudioSource : Component
	{
		/// <summary>
		/// There is no sound device: playing prints which source played.
		/// </summary>
		public void Play()
		{
			Console.WriteLine( "Sound: " + name );
		}
	}

	/// <summary>
	/// Orthographic, looking along +z; the host's part sets main and the screen's size in pixels.
	/// </summary>
	public class Camera : Component
	{
		public static Camera main;

		public float orthographicSize = 5;

		public int pixelWidth = 800;

		public int pixelHeight = 400;

		public Vector3 ScreenToWorldPoint( Vector3 position )
		{
			float unitsPerPixel = 2 * orthographicSize / pixelHeight;

			return transform.position + new Vector3( ( position.x - pixelWidth / 2f ) * unitsPerPixel, ( position.y - pixelHeight / 2f ) * unitsPerPixel, position.z );
		}
	}

	/// <summary>
	/// The frame loop, for the host's part to call.
	/// </summary>
	public static class Engine
	{
		public static List<GameObject> scene = new List<GameObject>();

		internal static List<Object> pending = new List<Object>();

		static bool mouseButtonWasHeld;

		/// <summary>
		/// Destroys everything in the scene, as loading a new scene does.
		/// </summary>
		public static void NewScene()
		{
			foreach ( GameObject g in scene.ToArray() )
			{
				g.Remove();
			}
			pending.Clear();
		}

		public static void Frame( float deltaTime )
		{
			Time.time += deltaTime;
			Input.mouseButtonDown = Input.mouseButtonHeld && !mouseButtonWasHeld;
			mouseButtonWasHeld = Input.mouseButtonHeld;

			foreach ( MonoBehaviour b in Scripts().Where( b => !b.started ) )
			{
				b.started = true;
				b.Call( "Start", null );
			}

			if ( Input.mouseButtonDown ) MouseDown();

			foreach ( MonoBehaviour b in Scripts().Where( b => b.started ) )
			{
				b.Call( "Update", null );
			}

			foreach ( Object o in pending )
			{
				o.Remove();
			}
			pending.Clear();
		}

		static MonoBehaviour[] Scripts()
		{
			return scene.Where( g => g.activeInHierarchy ).SelectMany( g => g.components.OfType<MonoBehaviour>() ).ToArray();
		}

		/// <summary>
		/// Sends OnMouseDown to the front-most collider under the pointer.
		/// </summary>
		static void MouseDown()
		{
			Vector3 point = Camera.main.ScreenToWorldPoint( Input.mousePosition );
			Collider hit = null;

			foreach ( GameObject g in scene.Where( g => g.activeInHierarchy ) )
			{
				Collider c = g.GetComponent<Collider>();

				if ( c && Mathf.Abs( c.bounds.center.x - point.x ) <= .5f && Mathf.Abs( c.bounds.center.y - point.y ) <= .5f && ( !hit || c.bounds.center.z < hit.bounds.center.z ) ) hit = c;
			}

			if ( hit ) hit.gameObject.SendMessage( "OnMouseDown" );
		}
	}
}
