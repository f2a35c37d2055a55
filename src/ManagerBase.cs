/*
 * Base for the singleton managers. In Awake, each manager subscribes its four Init hooks and four
 * End hooks to GameEventSender for Title, InGame, Result and Retry. Subclasses react to state
 * changes only by overriding those hooks.
 */
using UnityEngine;

public class ManagerBase<T> : SingletonMonoBehaviour<T> where T : ManagerBase<T> {

	protected override void Awake () {
		base.Awake ();
		// The delegates bind to this instance, and every manager adds to the same shared
		// delegates. So when a state is entered, the hooks run in the order the managers' Awake
		// calls ran.
		GameEventSender.Instance.SetEvent(GameState.Title,new GameEventSender.GameEvent(InitTitle));
		GameEventSender.Instance.SetEvent(GameState.InGame,new GameEventSender.GameEvent(InitInGame));
		GameEventSender.Instance.SetEvent(GameState.Result,new GameEventSender.GameEvent(InitResult));
		GameEventSender.Instance.SetEvent(GameState.Retry,new GameEventSender.GameEvent(InitRetry));
		
		GameEventSender.Instance.SetEndEvent(GameState.Title,new GameEventSender.GameEvent(EndTitle));
		GameEventSender.Instance.SetEndEvent(GameState.InGame,new GameEventSender.GameEvent(EndInGame));
		GameEventSender.Instance.SetEndEvent(GameState.Result,new GameEventSender.GameEvent(EndResult));
		GameEventSender.Instance.SetEndEvent(GameState.Retry,new GameEventSender.GameEvent(EndRetry));


	}

	protected virtual void Start (){}
	protected virtual void Update (){}

	//GameEventSenderにセットするので独自で変えない!
	protected virtual void InitTitle (){}
	protected virtual void InitInGame (){}
	protected virtual void InitResult (){}
	protected virtual void InitRetry (){}

	protected virtual void EndTitle (){}
	protected virtual void EndInGame (){}
	protected virtual void EndResult (){}
	protected virtual void EndRetry (){}

}
