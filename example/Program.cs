// Does the engine's part for the game: builds what the scene holds, then runs the frames from commands
// read on standard input and prints what the screen shows after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program
{
	static GameObject game;

	static GameObject wholeBoardButton;

	/// <summary>
	/// Each NGUI button that a click reaches, with the message that it sends to the ShapeSlide
	/// GameObject.
	/// </summary>
	static Dictionary<string, (GameObject button, string message)> buttons;

	public static void Main()
	{
		BuildScene();
		Console.Write( Screen() );

		for ( string line; ( line = Console.ReadLine() ) != null; )
		{
			Run( line );
			Console.Write( Screen() );
		}
	}

	/// <summary>
	/// Builds what the scene holds and runs its first frame.
	/// </summary>
	public static ShapeSlide BuildScene()
	{
		Engine.NewScene();

		Camera.main = new GameObject( "Main Camera" ).AddComponent<Camera>();
		Camera.main.transform.position = new Vector3( -.5f, -.5f, -10 );

		GameObject spotPrefab = new GameObject( "Spot" );
		spotPrefab.AddComponent<Renderer>();
		spotPrefab.AddComponent<Collider>();
		spotPrefab.AddComponent<Spot>();
		Engine.scene.Remove( spotPrefab );

		game = new GameObject( "ShapeSlide" );
		ShapeSlide shapeSlide = game.AddComponent<ShapeSlide>();
		shapeSlide.spotPrefab = spotPrefab;
		shapeSlide.colorSchemes = new ColorSwatch[] { Scheme( "Bright", 1 ), Scheme( "Dark", .5f ) };

		SSSC_GuiReferences gui = shapeSlide.guiReferences = new SSSC_GuiReferences();
		gui.inGameGuiRoot = new GameObject( "In-Game GUI" );
		gui.inGameTimeLabel = Child( "Time", gui.inGameGuiRoot ).AddComponent<UILabel>();
		gui.inGameScoreLabel = Child( "Score", gui.inGameGuiRoot ).AddComponent<UILabel>();
		gui.postGameGuiRoot = new GameObject( "Post-Game GUI" );
		gui.scoreLabel = Child( "Score", gui.postGameGuiRoot ).AddComponent<UILabel>();
		gui.timeBonusLabel = Child( "Time Bonus", gui.postGameGuiRoot ).AddComponent<UILabel>();
		gui.highScoreLabel = Child( "High Score", gui.postGameGuiRoot ).AddComponent<UILabel>();

		GameObject audio = new GameObject( "Audio" );
		AudioController audioController = audio.AddComponent<AudioController>();
		audioController.gameOverNewHighScore = Child( "gameOverNewHighScore", audio ).AddComponent<AudioSource>();
		audioController.gameOverNoNewHighScore = Child( "gameOverNoNewHighScore", audio ).AddComponent<AudioSource>();
		audioController.shapeDenied = Child( "shapeDenied", audio ).AddComponent<AudioSource>();
		audioController.shapeCollected = Child( "shapeCollected", audio ).AddComponent<AudioSource>();

		wholeBoardButton = Child( "Whole Board Button", gui.inGameGuiRoot );
		wholeBoardButton.AddComponent<FakeButton>();
		buttons = new Dictionary<string, (GameObject, string)>
		{
			{ "newgame", ( Child( "New Game Button", gui.postGameGuiRoot ), "NewGame" ) },
			{ "colours", ( new GameObject( "Colour Scheme Button" ), "IncrementColorScheme" ) },
			{ "resethighscore", ( new GameObject( "Reset High Score Button" ), "ResetHighScore" ) }
		};

		Engine.Frame( 1 / 60f );

		return shapeSlide;
	}

	/// <summary>
	/// Six distinct colours: the channels of 1 to 6 in binary, at the given level.
	/// </summary>
	static ColorSwatch Scheme( string name, float level )
	{
		ColorSwatch scheme = new ColorSwatch { name = name };

		for ( int i = 1; i <= 6; i++ )
		{
			scheme.colors[ i - 1 ] = new Color( level * ( i & 1 ), level * ( i >> 1 & 1 ), level * ( i >> 2 ) );
		}

		return scheme;
	}

	static GameObject Child( string name, GameObject parent )
	{
		GameObject child = new GameObject( name );
		child.transform.parent = parent.transform;

		return child;
	}

	/// <summary>
	/// Runs one command: its input, then its frames of 1/60 s. A line it can't read is reported and
	/// skipped.
	/// </summary>
	public static void Run( string line )
	{
		string[] word = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
		float seconds = 1 / 60f;
		GameObject button = null;
		string message = null;

		try
		{
			switch ( word[ 0 ] )
			{
			case "down":
			case "move":
				// Unity reads the pointer in screen pixels.
				Camera camera = Camera.main;
				float pixelsPerUnit = camera.pixelHeight / ( 2 * camera.orthographicSize );
				Input.mousePosition.x = camera.pixelWidth / 2f + ( float.Parse( word[ 1 ], CultureInfo.InvariantCulture ) - camera.transform.position.x ) * pixelsPerUnit;
				Input.mousePosition.y = camera.pixelHeight / 2f + ( float.Parse( word[ 2 ], CultureInfo.InvariantCulture ) - camera.transform.position.y ) * pixelsPerUnit;
				Input.mouseButtonHeld |= word[ 0 ] == "down";
				break;
			case "up":
				Input.mouseButtonHeld = false;
				break;
			case "board":
				if ( word[ 1 ] != "down" && word[ 1 ] != "up" ) throw new FormatException();
				button = wholeBoardButton;
				break;
			case "click":
				( button, message ) = buttons[ word[ 1 ] ];
				break;
			case "wait":
				seconds = float.Parse( word[ 1 ], CultureInfo.InvariantCulture );
				break;
			default:
				throw new FormatException();
			}
		}
		catch ( Exception e ) when ( e is FormatException || e is IndexOutOfRangeException || e is KeyNotFoundException )
		{
			Console.Error.WriteLine( "Can't read: " + line );

			return;
		}

		// NGUI reaches a button only while it is active in the hierarchy.
		if ( button && button.activeInHierarchy )
		{
			if ( message == null ) button.SendMessage( "OnPress", word[ 1 ] == "down" );
			else game.SendMessage( message );
		}

		for ( int frame = Math.Max( 1, (int)Math.Round( seconds * 60 ) ); frame > 0; frame-- )
		{
			Engine.Frame( 1 / 60f );
		}
	}

	/// <summary>
	/// The rows y 4 down to -5 over x -10..9, the front-most thing in each cell: a tile as its colour's
	/// letter (A-F in the first scheme, a-f in the second), a drop spot as '.'; then each active label.
	/// </summary>
	public static string Screen()
	{
		char[,] cells = new char[ 20, 10 ];
		float[,] depth = new float[ 20, 10 ];
		StringBuilder screen = new StringBuilder();
		ColorSwatch[] schemes = game.GetComponent<ShapeSlide>().colorSchemes;

		foreach ( GameObject g in Engine.scene )
		{
			Renderer r = g.GetComponent<Renderer>();
			Vector3 p = g.transform.position;
			int x = Mathf.RoundToInt( p.x ) + 10, y = Mathf.RoundToInt( p.y ) + 5;

			if ( !r || !g.activeInHierarchy || x < 0 || x >= 20 || y < 0 || y >= 10 || ( cells[ x, y ] != 0 && depth[ x, y ] <= p.z ) ) continue;

			Spot spot = g.GetComponent<Spot>();
			int first = Array.IndexOf( schemes[ 0 ].colors, r.material.color ), second = Array.IndexOf( schemes[ 1 ].colors, r.material.color );

			cells[ x, y ] = spot && spot.isDropSpot ? '.' : first >= 0 ? (char)( 'A' + first ) : second >= 0 ? (char)( 'a' + second ) : '?';
			depth[ x, y ] = p.z;
		}

		for ( int y = 9; y >= 0; y-- )
		{
			for ( int x = 0; x < 20; x++ )
			{
				screen.Append( cells[ x, y ] == 0 ? ' ' : cells[ x, y ] );
			}
			screen.AppendLine();
		}

		foreach ( GameObject g in Engine.scene )
		{
			UILabel label = g.GetComponent<UILabel>();

			if ( label && g.activeInHierarchy ) screen.AppendLine( label.text );
		}

		return screen.ToString();
	}
}
