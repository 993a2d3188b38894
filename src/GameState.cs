/*
 * Empty class; the state enum used by the game is nested in GameManager.
 */
using UnityEngine;

public class GameState
{
}
