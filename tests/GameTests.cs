/*
 * Drives the example's scene through Program.Run commands and checks the grid, the screen text and
 * the printed sounds. xUnit makes a new instance for each test, so each test starts by sending
 * standard output into its own StringWriter and rebuilding the scene through BuildScene, which
 * clears the old scene first. Arrange writes colour indices straight into every Spot of
 * ShapeSlide.grid and recolours them. A test sets up a board this way and then acts on it through
 * taps, drags and clicks.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, through the example's scene and the engine stand-in's frame loop. The game's state
/// is static, as in Unity, so the tests stay in this one class and run one at a time.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Gets everything the scene writes to standard output, such as the "Sound: " lines of
	/// AudioSource.Play; unreadable commands still go to standard error.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		Console.SetOut( output );
		Program.BuildScene();
		// Spot's release time is static: this lets an earlier test's release leave the double-tap window.
		Run( "wait .2" );
	}

	static void Run( params string[] lines )
	{
		foreach ( string line in lines ) Program.Run( line );
	}

	static void DoubleTap( string at )
	{
		// Each command runs one frame of 1/60 s, so the second press comes two frames after the
		// first and is a fresh button-down.
		Run( "down " + at, "up", "down " + at, "up" );
	}

	static void Arrange( Func<int, int, int> colorIdx )
	{
		for ( int x = 0; x < 10; x++ )
		{
			for ( int y = 0; y < 10; y++ )
			{
				// Grid cell [x, y] sits at world (x - 10, y - 5), so grid[0, 0] is the tile under
				// "-10 -5" that Win taps.
				Spot spot = ShapeSlide.grid[ x, y ].GetComponent<Spot>();
				spot.colorIdx = colorIdx( x, y );
				spot.UpdateToColorScheme();
			}
		}
	}

	static void Win()
	{
		Arrange( ( x, y ) => 0 );
		DoubleTap( "-10 -5" );
	}

	static void AssertColouredFromTheCurrentScheme()
	{
		// Color is compared field by field, so each tile must hold exactly the scheme's colour at
		// its index.
		Assert.All( ShapeSlide.grid.Cast<Transform>(), t => Assert.Equal( ShapeSlide.CurrentColorScheme.colors[ t.GetComponent<Spot>().colorIdx ], t.renderer.material.color ) );
	}

	[Fact]
	public void StartFillsTheBoardAndShowsTheInGameLabels()
	{
		string screen = Program.Screen();

		// The implicit bool drops destroyed transforms and Distinct drops a tile held in two
		// cells, so 100 means every cell holds its own live tile.
		Assert.Equal( 100, ShapeSlide.grid.Cast<Transform>().Distinct().Count( t => t ) );
		AssertColouredFromTheCurrentScheme();
		Assert.Equal( 100, screen.Count( c => c == '.' ) );
		Assert.EndsWith( "Time: 0\nScore: 0\n", screen );
	}

	[Fact]
	public void SlideWrapsTheRowAndSwitchesToTheColumnPastTheRadius()
	{
		Transform[,] before = (Transform[,])ShapeSlide.grid.Clone();
		// From -10 to -8 is two cells along row 5, so each tile moves two columns right with wrap:
		// before[9, 5] ends in grid[1, 5].
		Run( "down -10 0", "move -8 0", "move -8 0", "up" );

		for ( int x = 0; x < 10; x++ )
		{
			Assert.Same( before[ x, 5 ], ShapeSlide.grid[ ( x + 2 ) % 10, 5 ] );
		}

		before = (Transform[,])ShapeSlide.grid.Clone();
		// The wait keeps this press out of the double-tap window; after two cells along the row
		// the pointer climbs column 2 by two cells, so before[2, 9] wraps to grid[2, 1].
		Run( "wait .2", "down -10 0", "move -8 0", "move -8 0", "move -8 2", "move -8 4", "up" );

		Assert.Same( before[ 1, 5 ], ShapeSlide.grid[ 3, 5 ] );
		Assert.Same( before[ 0, 5 ], ShapeSlide.grid[ 2, 7 ] );
		Assert.Same( before[ 2, 9 ], ShapeSlide.grid[ 2, 1 ] );

		// A new touch on the same tile finds its axis afresh.
		Run( "wait .2", "down -8 2", "move -6 2", "move -6 2", "up" );

		Assert.Same( before[ 0, 5 ], ShapeSlide.grid[ 4, 7 ] );
	}

	[Fact]
	public void DoubleTapCollectsTheShapeAndRefusesOneOverAFilledCell()
	{
		// Three tiles of colour 2 at the left of row 0, on a checkerboard of 0 and 1 that gives
		// them no other neighbour of colour 2.
		Arrange( ( x, y ) => y == 0 && x < 3 ? 2 : ( x + y ) % 2 );
		Transform[] shape = { ShapeSlide.grid[ 0, 0 ], ShapeSlide.grid[ 1, 0 ], ShapeSlide.grid[ 2, 0 ] };
		DoubleTap( "-10 -5" );

		for ( int x = 0; x < 3; x++ )
		{
			// The collected tiles stand at world x 0 to 2 on row -5 at depth -1, and new live
			// Spots take their grid cells.
			Assert.Equal( new Vector3( x, -5, -1 ), shape[ x ].position );
			Assert.NotSame( shape[ x ], ShapeSlide.grid[ x, 0 ] );
			Assert.True( ShapeSlide.grid[ x, 0 ].GetComponent<Spot>() );
		}
		Assert.EndsWith( "Score: 9\n", Program.Screen() );
		Assert.Contains( "Sound: shapeCollected", output.ToString() );

		Transform[,] before = (Transform[,])ShapeSlide.grid.Clone();
		string screen = Program.Screen();
		Run( "wait .2" );
		DoubleTap( "-10 -5" );

		// Assert.Equal compares the arrays element by element, so no tile may have moved.
		Assert.Equal( before, ShapeSlide.grid );
		Assert.Equal( screen, Program.Screen() );
		Assert.Contains( "Sound: shapeDenied", output.ToString() );
	}

	[Fact]
	public void FillingTheSecondBoardWinsWithTheTimeBonusAndKeepsTheHighScore()
	{
		// PlayerPrefs keeps its file in the working folder across tests, so the high score is
		// cleared first.
		Run( "click resethighscore" );
		Win();
		string screen = Program.Screen();

		Assert.All( screen.Split( '\n' ).Take( 10 ), row => Assert.StartsWith( "          ", row ) );
		Assert.EndsWith( "Score: 10059\nTime Bonus: 59\nHigh Score: 10059\n", screen );
		Assert.Equal( 10059, PlayerPrefs.GetInt( PlayerPrefsKeys.highScore ) );
		Assert.Contains( "Sound: gameOverNewHighScore", output.ToString() );

		PlayerPrefs.SetInt( PlayerPrefsKeys.highScore, 20000 );
		Program.BuildScene();
		// 61 s is Math.Round(61 * 60) = 3660 frames.
		Run( "wait 61" );
		Win();

		Assert.EndsWith( "Score: 10000\nTime Bonus: 0\nHigh Score: 20000\n", Program.Screen() );
		Assert.Contains( "Sound: gameOverNoNewHighScore", output.ToString() );
	}

	[Fact]
	public void HoldingTheWholeBoardButtonShiftsEveryRowWithWrap()
	{
		Transform[,] before = (Transform[,])ShapeSlide.grid.Clone();
		Run( "move -5 0" );

		// The second drag, 2.5 units within one frame, shifts two cells more.
		foreach ( ( string move, int shift ) in new[] { ( "move -3.5 0", 1 ), ( "move -1 0", 3 ) } )
		{
			// Press, move and release run one frame each; both shifts are measured against the
			// same before, so they add up.
			Run( "board down", move, "board up" );

			for ( int x = 0; x < 10; x++ )
			{
				for ( int y = 0; y < 10; y++ )
				{
					Assert.Same( before[ x, y ], ShapeSlide.grid[ ( x + shift ) % 10, y ] );
					// Every tile ends back on its cell's world position at depth 0.
					Assert.Equal( new Vector3( x - 10, y - 5, 0 ), ShapeSlide.grid[ x, y ].position );
				}
			}
		}
	}

	[Fact]
	public void ColourSchemeRecoloursEveryTileAfterACollect()
	{
		ColorSwatch scheme = ShapeSlide.CurrentColorScheme;
		// Double-tapping at (-5, 0) reaches grid[5, 5].
		DoubleTap( "-5 0" );
		Run( "click colours" );

		Assert.NotSame( scheme, ShapeSlide.CurrentColorScheme );
		AssertColouredFromTheCurrentScheme();
	}

	[Fact]
	public void ResetHighScoreDeletesTheKeyAndZeroesTheLabel()
	{
		Win();
		Run( "click resethighscore" );

		Assert.False( PlayerPrefs.HasKey( PlayerPrefsKeys.highScore ) );
		Assert.EndsWith( "High Score: 0\n", Program.Screen() );
	}

	[Fact]
	public void NewGameAfterAWinBringsBackAFullBoard()
	{
		Win();
		Run( "click newgame" );
		string screen = Program.Screen();

		Assert.EndsWith( "Time: 0\nScore: 0\n", screen );
		Assert.Equal( 100, screen.Count( c => c == '.' ) );
		// Counts distinct cells whose tile still has a Spot.
		Assert.Equal( 100, ShapeSlide.grid.Cast<Transform>().Distinct().Count( t => t.GetComponent<Spot>() ) );
	}
}
