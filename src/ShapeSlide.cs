/*
 * Runs a sliding-tile puzzle: a square grid of randomly coloured Spots whose rows and columns wrap
 * when dragged, beside an empty second board of the same size. Spot drags a row or column as a
 * temporary group built by Util.CreateGroup and writes the snapped tiles back into the static
 * ShapeSlide.grid on release; ShapeSlide.Update does the same for the whole board while
 * FakeButton.fakeButton is set. A quick second tap sends the tapped same-coloured region to the
 * matching free second-board cells, refills the gaps and scores it. Filling that board ends the
 * game. Everything reaches shared state through the static me, set in ShapeSlide.Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShapeSlide : MonoBehaviour
{
	/// <summary>
	/// Side length of both square boards; grid and secondBoardGrid indices run from 0 to
	/// dimensionSize - 1.
	/// </summary>
	public int dimensionSize = 10;
	
	public const float spotSize = 1;
	
	/// <summary>
	/// Set in Start; the static members and each Spot read the scene's settings through it, so
	/// nothing here works before Start has run.
	/// </summary>
	public static ShapeSlide me;
	
	public GameObject spotPrefab;

	public ColorSwatch[] colorSchemes;
	
	public int groupColX;
	
	/// <summary>
	/// Seconds allowed for filling the second board; the time bonus is whatever part of it remains
	/// when the game is won.
	/// </summary>
	public int gameParTime = 60;
	
	public SSSC_GuiReferences guiReferences;
	
#region Private/Public Variables//////////////////////
	static GameState gameState = GameState.InGame;
	
	public static ColorSwatch CurrentColorScheme { get { return me.colorSchemes[selectedColorScheme]; } }

	/// <summary>
	/// Indexed [column, row] on the main board; UpdatePositions places grid[x, y] by its indices,
	/// so slides must keep this array and the tiles' world positions in step.
	/// </summary>
	public static Transform[,] grid;
	
	public static Transform boardContainer;
	
	/// <summary>
	/// World x offset of the main board; with dimensionSize 10 and boardX -5, columns 0 to 9 sit at
	/// x -10 to -1.
	/// </summary>
	public int boardX = -5;
	
	public int secondBoardX = 5;

	/// <summary>
	/// Screen-pixel distance across the slide axis after which a Spot drag switches to the other
	/// axis.
	/// </summary>
	public float dragAxisSwitchRadius = 50;
	
	public float dragAxisSwitchMinRadiux = 25;
	
	static GUILayoutOption[] buttonSize = new GUILayoutOption[] { GUILayout.Width( 100 ), GUILayout.Height( 50 ) };
	
	static int score;
	
	static int highScore;
	
	static bool newHighScore;
	
	static float gameStartTime;
	
	static Transform heldShape;
	
	static Transform secondBoardContainer;
	
	static Transform secondBoardShapesContainer;
	
	static Transform groupsContainer;
	
	/// <summary>
	/// True where a second-board cell is already taken by a sent shape.
	/// </summary>
	static bool[,] secondBoardGrid;
	
	static int selectedColorScheme = 0;
	
	/// <summary>
	/// Spots made by CreateSpot, kept so IncrementColorScheme can recolour them.
	/// </summary>
	static List<Spot> allSpots = new List<Spot>();
	
	public static bool WholeBoardSliding { get { return wholeBoardSlideGroup != null; } }
	
	/// <summary>
	/// Temporary parent of all board tiles during a whole-board drag, null otherwise.
	/// </summary>
	static Transform wholeBoardSlideGroup = null;
	
	static Vector3 wholeBoardSlideOffset;
	
	static Vector3 startWholeBoardDragPos;
	
	/// <summary>
	/// Marks that the current FakeButton.fakeButton press has already built wholeBoardSlideGroup,
	/// so Update can tell drag start, drag and release apart.
	/// </summary>
	static bool fakeButtonHandled = false;
	
	static int timeBonus;
#endregion ////////////////////////////////////////////
	
	#region Monobehaviour Methods//////////////////////

	void Start()
	{
		// Assigned before NewGame, because CreateSpot and UpdatePositions read through me.
		me = this;

		grid = new Transform[dimensionSize, dimensionSize];

		if ( PlayerPrefs.HasKey( PlayerPrefsKeys.highScore ) )
		{
			highScore = PlayerPrefs.GetInt( PlayerPrefsKeys.highScore );
		}

		NewGame();

		guiReferences.inGameGuiRoot.SetActive( true );
		guiReferences.postGameGuiRoot.SetActive( false );
	}

	void Update()
	{
		if ( gameState == GameState.InGame )
		{
			UpdateGui();
			
			// Press start: moves every board tile under one group and records the grab offset, so
			// later frames move the group relative to where it was grabbed.
			if ( FakeButton.fakeButton && !fakeButtonHandled )
			{
				wholeBoardSlideGroup = Util.CreateGroup( boardContainer );
				wholeBoardSlideOffset = Camera.main.ScreenToWorldPoint( Input.mousePosition + Vector3.forward ) - wholeBoardSlideGroup.position;
				startWholeBoardDragPos = wholeBoardSlideGroup.position;
				
				fakeButtonHandled = true;
			}
			else if ( FakeButton.fakeButton )
			{
				wholeBoardSlideGroup.position = Camera.main.ScreenToWorldPoint( Input.mousePosition + Vector3.forward ) - wholeBoardSlideOffset;
				
				// Each whole unit dragged in x rotates every row by one cell in grid and moves the
				// tile falling off one end by dimensionSize to the other end. A drag of 2.3 to the
				// right runs the loop twice and leaves 0.3.
				while ( Mathf.Abs( ( wholeBoardSlideGroup.position - startWholeBoardDragPos ).x ) > 1 )
				{
					for ( int y = 0; y < dimensionSize; y++ )
					{
						if ( ( wholeBoardSlideGroup.position - startWholeBoardDragPos ).x > 0 )
						{
							// Dragging right: the last column wraps to index 0 and jumps
							// dimensionSize to the left in the world, while the rest move up one
							// index.
							Transform wrappedSpot = grid[ dimensionSize - 1, y ];
							grid[ dimensionSize - 1, y ].position -= Vector3.right * dimensionSize;
							
							// Runs from the top down so each entry is copied before it is
							// overwritten.
							for ( int i = dimensionSize - 2; i >= 0; i-- )
							{
								grid[ i + 1, y ] = grid[ i, y ];
							}
							
							grid[ 0, y ] = wrappedSpot;
						}
						else
						{
							Transform wrappedSpot = grid[ 0, y ];
							grid[ 0, y ].position += Vector3.right * dimensionSize;
							
							for ( int i = 1; i < dimensionSize; i++ )
							{
								grid[ i - 1, y ] = grid[ i, y ];
							}
							
							grid[ dimensionSize - 1, y ] = wrappedSpot;
						}
					}
					
					// Only x moves, by the one unit shifted, so leftover drag carries into the next
					// step and a vertical step is still possible on the same frame.
					startWholeBoardDragPos += Vector3.right * Mathf.Sign( ( wholeBoardSlideGroup.position - startWholeBoardDragPos ).x );
				}
				
				// Same rotation for columns along y, with the top row wrapping to the bottom when
				// dragging up.
				while ( Mathf.Abs( ( wholeBoardSlideGroup.position - startWholeBoardDragPos ).y ) > 1 )
				{
					for ( int x = 0; x < dimensionSize; x++ )
					{
						if ( ( wholeBoardSlideGroup.position - startWholeBoardDragPos ).y > 0 )
						{
							Transform wrappedSpot = grid[ x, dimensionSize - 1 ];
							grid[ x, dimensionSize - 1 ].position -= Vector3.up * dimensionSize;
							
							for ( int i = dimensionSize - 2; i >= 0; i-- )
							{
								grid[ x, i + 1 ] = grid[ x, i ];
							}
							
							grid[ x, 0 ] = wrappedSpot;
						}
						else
						{
							Transform wrappedSpot = grid[ x, 0 ];
							grid[ x, 0 ].position += Vector3.up * dimensionSize;
							
							for ( int i = 1; i < dimensionSize; i++ )
							{
								grid[ x, i - 1 ] = grid[ x, i ];
							}
							
							grid[ x, dimensionSize - 1 ] = wrappedSpot;
						}
					}
					
					startWholeBoardDragPos += Vector3.up * Mathf.Sign( ( wholeBoardSlideGroup.position - startWholeBoardDragPos ).y );
				}
			}
			else if ( !FakeButton.fakeButton && fakeButtonHandled )
			{
				// Release: tiles go back to boardContainer, iterating backwards since each
				// reparent shrinks the child list; UpdatePositions then snaps them to the rotated
				// grid, dropping any leftover drag under one unit.
				for ( int i = wholeBoardSlideGroup.childCount - 1; i >= 0; i-- )
				{
					wholeBoardSlideGroup.GetChild( i ).parent = boardContainer;
				}
				Destroy( wholeBoardSlideGroup.gameObject );
				
				UpdatePositions();
				
				fakeButtonHandled = false;
			}
		}
	}

	#endregion ////////////////////////////////////////
	
#region Public Methods/////////////////////////////////
	/// <summary>
	/// Order matters: ResetEverything clears state and old containers, CreateBoards fills grid with
	/// new tiles, and UpdatePositions places them, since CreateSpot sets no position.
	/// </summary>
	public void NewGame()
	{
		gameState = GameState.InGame;

		ResetEverything();

		CreateBoards();

		UpdatePositions();
	}
	
	void ResetEverything()
	{
		gameStartTime = Time.time;
		newHighScore = false;
		score = 0;
		timeBonus = 0;
		// A fresh array leaves every second-board cell empty.
		secondBoardGrid = new bool[ dimensionSize, dimensionSize ];
		allSpots = new List<Spot>();
		
		// Unity's bool conversion of a Transform is false for null or destroyed objects, so
		// containers from no earlier game are skipped.
		if ( secondBoardContainer ) Destroy( secondBoardContainer.gameObject );
		if ( groupsContainer ) Destroy( groupsContainer.gameObject );
		if ( secondBoardShapesContainer ) Destroy( secondBoardShapesContainer.gameObject );
		
		groupsContainer = new GameObject( "Groups Container" ).transform;
		
		secondBoardShapesContainer = new GameObject( "Second Board Shapes Container" ).transform;
	}
	
	void CreateBoards()
	{
		boardContainer = new GameObject( "Board Container" ).transform;
		
		for ( int x = 0; x < dimensionSize; x++ )
		{
			for ( int y = 0; y < dimensionSize; y++ )
			{
				grid[ x, y ] = CreateSpot();
			}
		}
		
		boardContainer.position = new Vector3( boardX, 0, 0 );
		
		secondBoardContainer = new GameObject( "Second Board Container" ).transform;
		
		for ( int x = 0; x < dimensionSize; x++ )
		{
			for ( int y = 0; y < dimensionSize; y++ )
			{
				// Drop spots sit at x - dimensionSize / 2 + secondBoardX; with 10 and 5 that is x
				// 0 to 9, with rows at y -5 to 4.
				Transform clone = ( Instantiate( spotPrefab, new Vector3( x - dimensionSize / 2 + secondBoardX, y - dimensionSize / 2, 0 ), Quaternion.identity ) as GameObject ).transform;

				clone.name = string.Format( "DropSpot at {0}, {1}", x, y );

				clone.parent = secondBoardContainer;
				
				// Flagged so Spot.OnMouseDown ignores taps on the second board.
				clone.GetComponent<Spot>().isDropSpot = true;
			}
		}
	}
	
	static void GameOver()
	{
		gameState = GameState.PostGame;
		
		// Destroys the main board; CreateBoards builds a new one in the next NewGame.
		Destroy( boardContainer.gameObject );
		
		// Strictly greater, so only equalling the high score neither saves it nor plays the
		// new-high-score sound.
		if ( score > highScore )
		{
			highScore = score;
			newHighScore = true;

			PlayerPrefs.SetInt( PlayerPrefsKeys.highScore, highScore );
			PlayerPrefs.Save();

			AudioController.me.gameOverNewHighScore.Play();
		}
		else
		{
			AudioController.me.gameOverNoNewHighScore.Play();
		}

		// Update only refreshes the GUI while InGame, so the post-game labels are filled here.
		me.UpdateGui();
	}
	
	Transform CreateSpot()
	{
		Transform t = ( Instantiate( spotPrefab ) as GameObject ).transform;

		// Random.Range with ints excludes the upper bound, giving 0 to colors.Length - 1; colorIdx
		// keeps it for the flood fill and recolouring.
		int r = UnityEngine.Random.Range( 0, CurrentColorScheme.colors.Length );
		
		t.renderer.material.color = CurrentColorScheme.colors[ r ];
		t.name = r + "";

		Spot s = t.gameObject.GetComponent<Spot>();
		s.colorIdx = r;
		
		// Position is left to UpdatePositions, which NewGame and SendShapeToSecondBoard run after
		// creating spots.
		t.parent = boardContainer;

		allSpots.Add( s );

		return t;
	}
	
	static void UpdatePositions()
	{
		for ( int x = 0; x < me.dimensionSize; x++ )
		{
			for ( int y = 0; y < me.dimensionSize; y++ )
			{
				// Centres the board around boardX: with dimensionSize 10 and boardX -5, grid[0, 0]
				// lands at (-10, -5) and grid[9, 9] at (-1, 4).
				grid[ x, y ].position = new Vector3( x - me.dimensionSize / 2 + me.boardX, y - me.dimensionSize / 2, 0 );
			}
		}
	}
	
	public static void SendShapeToSecondBoard( Transform t )
	{
		IntVector2 coors = GetGridCoordinatesFromSpot( t );
		
		if ( coors == Util.NullVector2 )
		{
			Debug.LogError( "NULL?" );
			
			return;
		}
		
		List<IntVector2> visited = new List<IntVector2>();
		
		// Collects every cell orthogonally connected to the tapped one with the same colorIdx.
		SpreadShape_R( coors.x, coors.y, grid[ coors.x, coors.y ].GetComponent<Spot>().colorIdx, visited );
		
		// All cells are checked before any move, so a shape moves whole or not at all: it lands on
		// the same coordinates on the second board and is refused if any of them is taken.
		foreach ( IntVector2 v in visited )
		{
			if ( secondBoardGrid[ v.x, v.y ] )
			{
				AudioController.me.shapeDenied.Play();

				return;
			}
		}
		
		for ( int i = 0; i < visited.Count; i++ )
		{
			int x = visited[ i ].x;
			int y = visited[ i ].y;
			
			secondBoardGrid[ x, y ] = true;
			
			// The old tile stays visible on the second board, but without its Spot its taps are no
			// longer handled, and a new random tile takes its grid cell.
			Transform existingTransform = grid[ x, y ];
			
			existingTransform.position = GetPositionFromSecondBoardCoordinates( x, y );
			existingTransform.parent = secondBoardShapesContainer;
			
			Destroy( existingTransform.GetComponent<Spot>() );
			
			grid[ x, y ] = me.CreateSpot();
		}
		
		// Scored before the win check so the last shape counts in GameOver's high-score
		// comparison; a shape of 4 spots scores 16.
		score += GetScoreForShape( visited.Count );
		
		WinIfSecondBoardFull();

		UpdatePositions();

		AudioController.me.shapeCollected.Play();
	}
	
	/// <summary>
	/// Depth-first flood fill over the four neighbours; visited.Contains relies on
	/// IntVector2.Equals comparing coordinates, and recursion depth can reach the region's size, at
	/// most dimensionSize squared.
	/// </summary>
	static void SpreadShape_R( int x, int y, int colorIdx, List<IntVector2> visited )
	{
		visited.Add( new IntVector2( x, y ) );
		
		for ( int xD = -1; xD <= 1; xD += 2 )
		{
			// Neighbours off the board are skipped; unlike sliding, the fill does not wrap around.
			if ( x + xD < 0 || x + xD >= me.dimensionSize )
			{
				continue;
			}
			
			if ( !visited.Contains( new IntVector2( x + xD, y ) ) )
			{
				if ( grid[ x + xD, y ].GetComponent<Spot>().colorIdx == colorIdx )
				{
					SpreadShape_R( x + xD, y, colorIdx, visited );
				}
			}
		}
		for ( int yD = -1; yD <= 1; yD += 2 )
		{
			if ( y + yD < 0 || y + yD >= me.dimensionSize )
			{
				continue;
			}
			
			if ( !visited.Contains( new IntVector2( x, y + yD ) ) )
			{
				if ( grid[ x, y + yD ].GetComponent<Spot>().colorIdx == colorIdx )
				{
					SpreadShape_R( x, y + yD, colorIdx, visited );
				}
			}
		}
	}
	
	static void WinIfSecondBoardFull()
	{
		bool hasEmptyCell = false;
		
		for ( int x = 0; x < me.dimensionSize; x++ )
		{
			for ( int y = 0; y < me.dimensionSize; y++ )
			{
				if ( !secondBoardGrid[ x, y ] )
				{
					hasEmptyCell = true;
				}
			}
		}
		
		if ( !hasEmptyCell )
		{
			//Victory!
			timeBonus = Mathf.Clamp( (int)( me.gameParTime - ( Time.time - gameStartTime ) ), 0, me.gameParTime );
			score += timeBonus;
			GameOver();
		}
	}
	
	static int GetScoreForShape( int nSpotsInShape )
	{
		// Squaring rewards larger regions: 3 spots give 9, 5 give 25.
		return (int)Mathf.Pow( nSpotsInShape, 2 );
	}
	
	/// <summary>
	/// Linear search by reference through every cell; returns Util.NullVector2 when the transform
	/// is not in grid.
	/// </summary>
	public static IntVector2 GetGridCoordinatesFromSpot( Transform spotTrans )
	{
		for ( int x = 0; x < me.dimensionSize; x++ )
		{
			for ( int y = 0; y < me.dimensionSize; y++ )
			{
				if ( grid[ x, y ] == spotTrans )
				{
					return new IntVector2( x, y );
				}
			}
		}
		
		return Util.NullVector2;
	}
	
	/// <summary>
	/// Inverse of GetPositionFromSecondBoardCoordinates, rounding to the nearest cell: with
	/// dimensionSize 10 and secondBoardX 5, world (7.4, -4.6) gives (7, 0).
	/// </summary>
	IntVector2 GetRoundedSecondBoardCoordinates( float x, float y )
	{
		int localX = Mathf.RoundToInt( x ) + dimensionSize / 2 - secondBoardX;
		int localY = Mathf.RoundToInt( y ) + dimensionSize / 2;
		
		return new IntVector2( localX, localY );
	}
	
	/// <summary>
	/// World position of second-board cell (x, y), at z -1 so moved tiles sit off the z = 0 plane
	/// used by the drop spots.
	/// </summary>
	static Vector3 GetPositionFromSecondBoardCoordinates( int x, int y )
	{
		float worldX = me.secondBoardX + x - me.dimensionSize / 2;
		float worldY = me.dimensionSize / -2 + y;
		
		return new Vector3( worldX, worldY, -1 );
	}
	
	/// <summary>
	/// Axis.X returns the row at coors.y, and any other axis, Unspecified included, the column at
	/// coors.x, in index order; coordinates off the board give an empty list.
	/// </summary>
	public static List<Transform> GetGridLine( IntVector2 coors, Axis axis )
	{
		List<Transform> gridLine = new List<Transform>();
		
		if ( coors.x >= 0 && coors.x < me.dimensionSize && coors.y >= 0 && coors.y < me.dimensionSize )
		{
			for ( int i = 0; i < me.dimensionSize; i++ )
			{
				gridLine.Add( grid[ ( axis == Axis.X ? i : coors.x ), ( axis == Axis.X ? coors.y : i ) ] );
			}
		}
		
		return gridLine;
	}
	
	public void IncrementColorScheme()
	{
		selectedColorScheme++;

		// Wraps to the first scheme: with three schemes, index 2 goes to 0.
		if ( selectedColorScheme >= colorSchemes.Length )
		{
			selectedColorScheme = 0;
		}
		
		// allSpots also holds Spots destroyed when their tiles moved to the second board; those are
		// skipped.
		foreach ( Spot s in allSpots )
		{
			if ( s ) s.UpdateToColorScheme();
		}
	}
#endregion /////////////////////////////////////////
	
#region Private Methods////////////////////////////////
	void UpdateGui()
	{
		switch ( gameState )
		{
		case GameState.InGame:
			// Roots are toggled only when the wrong one is active, so per-frame calls just rewrite
			// the labels.
			if ( !guiReferences.inGameGuiRoot.activeSelf )
			{
				guiReferences.inGameGuiRoot.SetActive( true );
				guiReferences.postGameGuiRoot.SetActive( false );
			}

			// Elapsed seconds are truncated: 12.9 shows as 12.
			guiReferences.inGameTimeLabel.text = "Time: " + (int)( Time.time - gameStartTime );
			guiReferences.inGameScoreLabel.text = "Score: " + score;

			break;
		case GameState.PostGame:
			if ( !guiReferences.postGameGuiRoot.activeSelf )
			{
				guiReferences.inGameGuiRoot.SetActive( false );
				guiReferences.postGameGuiRoot.SetActive( true );
			}

			guiReferences.scoreLabel.text = "Score: " + score;
			guiReferences.timeBonusLabel.text = "Time Bonus: " + timeBonus;
			guiReferences.highScoreLabel.text = "High Score: " + highScore;
			break;
		}
	}
	
	public void ResetHighScore()
	{
		PlayerPrefs.DeleteKey( PlayerPrefsKeys.highScore );
		highScore = 0;
		// Refreshes the labels so the zeroed high score shows at once on the post-game screen.
		UpdateGui();
	}
#endregion ////////////////////////////////////////////
}

/// <summary>
/// Named colour palette; each Spot's colorIdx indexes colors, so every scheme needs at least as
/// many colours as the one spots were created from.
/// </summary>
[System.Serializable]
public class ColorSwatch
{
	public string name;

	public Color[] colors = new Color[ 6 ];
}

/// <summary>
/// Links to the two GUI roots and their labels, switched and written by ShapeSlide.Start and
/// UpdateGui.
/// </summary>
[System.Serializable]
public class SSSC_GuiReferences
{
	public GameObject inGameGuiRoot;
	
	public GameObject postGameGuiRoot;
	
	public UILabel inGameTimeLabel;
	
	public UILabel inGameScoreLabel;
	
	public UILabel scoreLabel;
	
	public UILabel timeBonusLabel;
	
	public UILabel highScoreLabel;
}

public class Util
{
	static public List<string> logList = new List<string>();
	
	static public bool OnMobile
	{
		get
		{
			return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		}
	}
	
	/// <summary>
	/// Sentinel for no cell; == on IntVector2 compares coordinates, so a fresh instance each call
	/// still matches.
	/// </summary>
	public static IntVector2 NullVector2
	{
		get
		{
			return new IntVector2( -1, -1 );
		}
	}
	
	/// <summary>
	/// Puts the transforms under a new parent placed at the mean of their collider bounds centres,
	/// or positions when they lack a collider; setting .parent keeps world positions. Ten tiles
	/// centred at x -10 to -1 get a pivot at x -5.5.
	/// </summary>
	static public Transform CreateGroup( List<Transform> toGroup )
	{
		Transform group = new GameObject( "New group" ).transform;
		
		Vector3 average = Vector3.zero;
		
		foreach ( Transform t in toGroup )
		{
			if ( t.collider )
			{
				average += t.collider.bounds.center;
			}
			else
			{
				average += t.position;
			}
		}
		
		average /= toGroup.Count;
		
		group.position = average;
		
		foreach ( Transform t in toGroup )
		{
			t.parent = group;
		}
		
		return group;
	}
	
	/// <summary>
	/// Detaches every child, iterating backwards because each detach shrinks the child list, then
	/// groups them; a null parent logs a warning and returns null.
	/// </summary>
	static public Transform CreateGroup( Transform parentToStealChildrenFrom )
	{
		if ( parentToStealChildrenFrom == null )
		{
			Debug.LogWarning( "CreateGroup was passed a null Transform! Aborting." );
			
			return null;
		}
		
		List<Transform> straglerList = new List<Transform>();
		
		for ( int i = parentToStealChildrenFrom.childCount - 1; i >= 0; i-- )
		{
			Transform t = parentToStealChildrenFrom.GetChild( i );
			
			t.parent = null;
			
			straglerList.Add( t );
		}
		
		return CreateGroup( straglerList );
	}
	
	public static void Log( string message )
	{
		// Newest message first.
		logList.Insert( 0, message );
	}
}

/// <summary>
/// Integer cell coordinates; the float constructor truncates toward zero, so (2.7, -0.5) becomes
/// (2, 0).
/// </summary>
public class IntVector2 : Object
{
	public int x;
	public int y;
	
	public IntVector2( float x, float y )
	{
		this.x = (int)x;
		this.y = (int)y;
	}
	
	public override string ToString()
	{
		return string.Format( "({0}, {1})", x, y );
	}

	/// <summary>
	/// Used by List.Contains in SpreadShape_R; compares coordinates only.
	/// </summary>
	public override bool Equals( object o )
	{
		return ( x == ( (IntVector2)o ).x && y == ( (IntVector2)o ).y );
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public static bool operator == ( IntVector2 lhs, IntVector2 rhs )
	{
		return ( ( lhs.x == rhs.x ) && ( lhs.y == rhs.y ) );
	}

	public static bool operator != ( IntVector2 lhs, IntVector2 rhs )
	{
		return !( ( lhs.x == rhs.x ) && ( lhs.y == rhs.y ) );
	}
}

public enum Axis{ X, Y, Unspecified };

public class Spot : MonoBehaviour
{
#region Private/Public Variables
	/// <summary>
	/// Index into CurrentColorScheme.colors, set by CreateSpot; equal values define a shape for the
	/// flood fill.
	/// </summary>
	public int colorIdx;
	
	public bool isShape;
	
	public bool isDropSpot;
	
	/// <summary>
	/// Shared by every Spot: time of the last slide end, Infinity until one has ended, read by
	/// OnMouseDown to detect a double tap.
	/// </summary>
	static float releaseTime = Mathf.Infinity;
	
	/// <summary>
	/// Equals nullVector2 while no slide is in progress; Update only drags when it differs.
	/// </summary>
	Vector2 touchStartPosScreen;
	
	Vector3 touchStartPosWorld;

	Vector3 preSlidePos;
	
	Transform slideGroup;
	
	IntVector2 gridPos;
	
	Axis slideAxis = Axis.Unspecified;
	
	Vector2 nullVector2 = new Vector2( -1, -1 );
	
	Vector3 slideGroupTouchOffset;
	
	int dimensionSize;
	
	int boardX;
	
	float dragAxisSwitchRadius;
#endregion

#region Monobehaviour Methods//////////////////////
	/// <summary>
	/// Copies board settings from ShapeSlide.me, which must already be assigned.
	/// </summary>
	void Start()
	{
		touchStartPosScreen = nullVector2;
		
		dimensionSize = ShapeSlide.me.dimensionSize;
		boardX = ShapeSlide.me.boardX;
		dragAxisSwitchRadius = ShapeSlide.me.dragAxisSwitchRadius;
	}
	
	void OnMouseDown()
	{
		if ( isDropSpot )
		{
			return;
		}
		
		//A second touch shortly after releasing sends the shape to the second board
		if ( releaseTime != Mathf.Infinity && Time.time - releaseTime < .15f ) ShapeSlide.SendShapeToSecondBoard( transform );
		else StartSlide(); //Otherwise, it's a new touch and we should treat is as an intentional touch
	}
	
	/// <summary>
	/// Records the pointer start in screen space and in world space one unit in front of the
	/// camera, then groups a line through the tile. slideAxis is Unspecified here, so GetGridLine
	/// returns the column; Update regroups once the drag direction is known.
	/// </summary>
	void StartSlide()
	{
		if ( Util.OnMobile )
		{
			touchStartPosScreen = Input.touches[ 0 ].position;
		}
		else
		{
			touchStartPosScreen = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
		}

		touchStartPosWorld = Camera.main.ScreenToWorldPoint( new Vector3( touchStartPosScreen.x, touchStartPosScreen.y, 1 ) );
		
		gridPos = ShapeSlide.GetGridCoordinatesFromSpot( transform );
		GetSlideGroup();
	}
	
	void GetSlideGroup()
	{
		slideGroup = Util.CreateGroup( ShapeSlide.GetGridLine( gridPos, slideAxis ) );
		
		slideGroupTouchOffset = Camera.main.ScreenToWorldPoint( ( Util.OnMobile ? new Vector3( Input.touches[ 0 ].position.x, Input.touches[ 0 ].position.y, 0 ) : Input.mousePosition ) + Vector3.forward ) - slideGroup.position;
		
		slideGroupTouchOffset = new Vector3( slideGroupTouchOffset.x, slideGroupTouchOffset.y, 0 );
		
		preSlidePos = slideGroup.position;
		slideGroup.parent = ShapeSlide.boardContainer;
	}
	
	/// <summary>
	/// With endSlide, the current line is snapped and committed first and a new slide restarts from
	/// the pointer's present position; otherwise the line returns to preSlidePos and is regrouped
	/// along axis. slideAxis is set after EndSlide because EndSlide resets it to Unspecified.
	/// </summary>
	void ResetSlideGroup( Axis axis, bool endSlide = false )
	{
		if ( endSlide ) EndSlide();
		
		slideAxis = axis;

		slideGroup.position = preSlidePos;
		
		for ( int i = slideGroup.childCount - 1; i >= 0; i-- )
		{
			slideGroup.GetChild( i ).parent = ShapeSlide.boardContainer;
		}
		Destroy( slideGroup.gameObject );
		
		if ( endSlide ) StartSlide();
		else GetSlideGroup();
	}
	
	void Update()
	{
		if ( touchStartPosScreen != nullVector2 )
		{
			if ( Util.OnMobile )
			{
				if ( Input.touchCount == 0 )
				{
					EndSlide();
					
					return;
				}
			}
			else
			{
				if ( !Input.GetMouseButton( 0 ) && !Input.GetMouseButtonDown( 0 ) )
				{
					EndSlide();
					
					return;
				}
			}
			
			Vector2 touchEndPosScreen = ( Util.OnMobile ? Input.touches[ 0 ].position : new Vector2( Input.mousePosition.x, Input.mousePosition.y ) );
			
			Vector2 sinceStart = touchEndPosScreen - touchStartPosScreen;
			
			if ( slideAxis == Axis.X )
			{
				//If we're dragging way off, turn into dragging the Y axis
				if ( Mathf.Abs( sinceStart.y ) > dragAxisSwitchRadius )
				{
					ResetSlideGroup( Axis.Y, true );
				}
				else
				{
					// Moves the line by the pointer's world x change since the start, keeping its
					// y; screen y 0 does not matter as only x is read.
					slideGroup.position = new Vector3( preSlidePos.x + Camera.main.ScreenToWorldPoint( new Vector3( touchEndPosScreen.x, 0, 1 ) ).x - touchStartPosWorld.x, preSlidePos.y, preSlidePos.z );
					
					foreach ( Transform t in slideGroup )
					{
						Vector3 pos = t.position;
	
						// Wraps tiles that pass half a cell beyond either edge by dimensionSize:
						// with dimensionSize 10 and boardX -5 the band is x -10.5 to -0.5, so a
						// tile at -0.3 jumps to -10.3.
						if ( pos.x > dimensionSize - dimensionSize / 2 + boardX - .5f )
						{
							t.position = new Vector3( pos.x - dimensionSize, pos.y, 0 );
						}
						else if ( pos.x < dimensionSize / -2 + boardX - .5f )
						{
							t.position = new Vector3( pos.x + dimensionSize, pos.y, 0 );
						}
					}
				}
			}
			else if ( slideAxis == Axis.Y )
			{
				//If we're dragging way off, turn into dragging the X axis
				if ( Mathf.Abs( sinceStart.x ) > dragAxisSwitchRadius )
				{
					ResetSlideGroup( Axis.X, true );
				}
				else
				{
					slideGroup.position = new Vector3( preSlidePos.x, preSlidePos.y + Camera.main.ScreenToWorldPoint( new Vector3( 0, touchEndPosScreen.y, 1 ) ).y - touchStartPosWorld.y, preSlidePos.z );
				
					foreach ( Transform t in slideGroup )
					{
						Vector3 pos = t.position;
	
						// The vertical band is -dimensionSize / 2 - 0.5 to dimensionSize -
						// dimensionSize / 2 - 0.5; with 10 that is -5.5 to 4.5.
						if ( pos.y > dimensionSize - dimensionSize / 2 - .5f )
						{
							t.position = new Vector3( pos.x, pos.y - dimensionSize, 0 );
						}
						else if ( pos.y < dimensionSize / -2 - .5f )
						{
							t.position = new Vector3( pos.x, pos.y + dimensionSize, 0 );
						}
					}
				}
			}
			else if ( slideAxis == Axis.Unspecified )
			{
				// Takes the axis of the larger movement; equal movement, including none, waits for
				// a later frame.
				if ( Mathf.Abs( sinceStart.x ) > Mathf.Abs( sinceStart.y ) )
				{
					ResetSlideGroup( Axis.X );
				}
				else if ( Mathf.Abs( sinceStart.y ) > Mathf.Abs( sinceStart.x ) )
				{
					ResetSlideGroup( Axis.Y );
				}
			}
		}
	}
#endregion ////////////////////////////
	
	void EndSlide()
	{
		touchStartPosScreen = nullVector2;
		slideAxis = Axis.Unspecified;
		
		for ( int i = slideGroup.childCount - 1; i >= 0; i-- )
		{
			Transform g = slideGroup.GetChild( i );
			
			// Rounds each tile to a whole world cell and writes it back into grid: with boardX -5
			// and dimensionSize 10, a tile at (-3, 2) goes to grid[7, 7].
			g.position = new Vector3( Mathf.RoundToInt( g.position.x ), Mathf.RoundToInt( g.position.y ), 0 );
			
			ShapeSlide.grid[ Mathf.RoundToInt( g.position.x - boardX + dimensionSize / 2 ), Mathf.RoundToInt( g.position.y + dimensionSize / 2 ) ] = g;
			
			g.parent = ShapeSlide.boardContainer;
		}
		
		Destroy( slideGroup.gameObject );

		// Opens the double-tap window checked in OnMouseDown.
		releaseTime = Time.time;
	}
	
	public void UpdateToColorScheme()
	{
		// colorIdx must exist in the new scheme's colors.
		renderer.material.color = ShapeSlide.CurrentColorScheme.colors[ colorIdx ];
	}
}
