/*
 * Two game phases: active play and post-game.
 */
using UnityEngine;

#region Enums
public enum GameState
{
	InGame,
	PostGame
}
#endregion
