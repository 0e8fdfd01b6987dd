/*
 * Callback type that receives a game controller together with a game state.
 */
using UnityEngine;

public delegate void StateHandler(GameController controller, GAME_STATE state);
