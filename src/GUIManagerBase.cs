/*
 * At Awake, finds the scene's GUIPanel objects, moves each to its local origin and hides it, then
 * indexes them by concrete type. Open and Close toggle a panel's GameObject, call its OnOpen or
 * OnClose hook and keep a list of open panels in opening order. The back key is forwarded to the
 * newest entry in that list. Every lookup is by exact runtime type, so asking for a base type logs
 * "Panel Not Found".
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GUIManagerBase<TYPE> : ManagerBase<TYPE> where TYPE : GUIManagerBase<TYPE> {

	GUIPanel[] panels;
	Dictionary<Type,GUIPanel> panelDic;

	/// <summary>
	/// Panels are kept in opening order. Remove takes a panel out wherever it sits, so the last
	/// element is always the most recently opened panel still open.
	/// </summary>
	List<GUIPanelBase> OpenGUIPanelStack = new List<GUIPanelBase>();

	protected override void Awake () {
		base.Awake ();
		GetPanels();
		InitPanels();
		InitDic();

	}

	void GetPanels() {
		// FindObjectsOfType returns only active objects, so panels must be active in the scene
		// when this Awake runs.
		panels=FindObjectsOfType <GUIPanel>();
	}

	void InitPanels() {
		foreach (GUIPanel panel in panels) {
			panel.gameObject.transform.localPosition = Vector3.zero;
			panel.gameObject.SetActive(false);
		}
	}

	void InitDic() {
		panelDic = new Dictionary<Type, GUIPanel>();
		foreach (GUIPanel panel in panels) {
			// Add throws on a second panel of the same concrete type, so each panel class can
			// appear only once in a scene.
			panelDic.Add(panel.GetType(),panel);
		}
	}

	public void Open<T>() where T : GUIPanel {
		if(panelDic.ContainsKey(typeof(T))) {
			var panel = panelDic[typeof(T)];
			panel.gameObject.SetActive(true);
			panel.OnOpen();

			// Opening an already open panel adds a second entry, and one Close removes only the
			// first.
			OpenGUIPanelStack.Add(panel);
		} else {
			Debug.LogError("Panel Not Found : " +typeof(T).Name);
		}
	}

	public void Close(GUIPanel _panel) {
		if(panelDic.ContainsKey(_panel.GetType())) {
			var panel = panelDic[_panel.GetType()];
			// Closing a hidden panel is logged, but OnClose and the list removal still run.
			if(!panel.gameObject.activeSelf) {
				Debug.LogError("オープンしていないパネルをクローズしています :" + _panel.name);
			}
			panel.OnClose();
			panel.gameObject.SetActive(false);

			OpenGUIPanelStack.Remove(panel);
		} else {
			Debug.LogError("Panel Not Found : " +_panel.name);
		}
	}

	public void Close<T>() where T : GUIPanel {
		if(panelDic.ContainsKey(typeof(T))) {
			var panel = panelDic[typeof(T)];
			if(!panel.gameObject.activeSelf) {
				Debug.LogError("オープンしていないパネルをクローズしています :" + panel.name);
			}
			panel.OnClose();
			panel.gameObject.SetActive(false);

			OpenGUIPanelStack.Remove(panel);
		} else {
			Debug.LogError("Panel Not Found : " +typeof(T).Name);
		}
	}

	public T GetPanel<T>() where T : GUIPanel {
		if(panelDic.ContainsKey(typeof(T))) {
			var panel = panelDic[typeof(T)];
			return (T)panel;
		} else {
			Debug.LogError("Panel Not Found : " +typeof(T).Name);
			return null;
		}
	}

	public bool IsOpen<T>() where T : GUIPanel {
		if(panelDic.ContainsKey(typeof(T))) {
			var panel = panelDic[typeof(T)];
			return panel.gameObject.activeSelf;
		} else {
			Debug.LogError("Panel Not Found : " +typeof(T).Name);
			return false;
		}
	}

	void OnBackKeyDown() {
		// The back key goes to the last entry, which is the most recently opened panel still open.
		OpenGUIPanelStack[OpenGUIPanelStack.Count-1].OnBackKeyDown();
	}

}
