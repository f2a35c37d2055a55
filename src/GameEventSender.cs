/*
 * Holds, for each GameState value, one multicast delegate for entering the state and one for
 * leaving it. Managers subscribe from Awake, and state changes invoke them. The arrays have five
 * slots, indexed by the enum's integer value.
 */
using UnityEngine;

public class GameEventSender : SingletonMonoBehaviour<GameEventSender> {

	public delegate void GameEvent ();
	GameEvent[] gameStateEvent = new GameEvent[5];
	GameEvent[] gameStateEndEvent = new GameEvent[5];

	public void OnGameStateInit (GameState state) {
		gameStateEvent[(int)state]();
	}

	public void OnGameStateEnd (GameState state) {
		// Leaving a state that has no end subscribers does nothing.
		if(gameStateEndEvent[(int)state] != null) {
			gameStateEndEvent[(int)state]();
		}
	}

	public void SetEvent (GameState state, GameEvent gameEvent) {
		gameStateEvent[(int)state] += gameEvent;
	}
	public void SetEndEvent (GameState state, GameEvent gameEvent) {
		gameStateEndEvent[(int)state] += gameEvent;
	}
	public void RemoveEvent (GameState state, GameEvent gameEvent) {
		gameStateEvent[(int)state] -= gameEvent;
	}
}
