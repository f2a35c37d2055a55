// Stand-in for the engine's UI (UnityEngine.UI and the canvas types): state only, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine {
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public partial class Canvas : Behaviour {
		public RenderMode renderMode;
		public Camera worldCamera;
		public float planeDistance = 100;
		public int sortingOrder;
	}
	public partial class CanvasRenderer : Component {
		Color color = Color.white;
		public Color GetColor() => color;
		public void SetColor(Color c) => color = c;
		public void SetAlpha(float a) => color.a = a;
		public float GetAlpha() => color.a;
	}
	public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

	public partial class RectTransform : Transform {
		public enum Axis { Horizontal, Vertical }
		public Vector2 sizeDelta = new Vector2(100, 100), anchoredPosition, anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
		public void SetSizeWithCurrentAnchors(Axis axis, float size) { if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size; }
	}
}

namespace UnityEngine.Events {
	[Serializable]
	public partial class UnityEvent {
		[SerializeField] List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction a) => calls.Add(a);
		public void RemoveListener(UnityAction a) => calls.Remove(a);
		public void RemoveAllListeners() => calls.Clear();
		public int GetListenerCount() => calls.Count;
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) Host.Call(() => { a(); return null; }); }
	}
	[Serializable]
	public partial class UnityEvent<T> {
		[SerializeField] List<UnityAction<T>> calls = new List<UnityAction<T>>();
		public void AddListener(UnityAction<T> a) => calls.Add(a);
		public void RemoveListener(UnityAction<T> a) => calls.Remove(a);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke(T v) { foreach (UnityAction<T> a in calls.ToArray()) Host.Call(() => { a(v); return null; }); }
	}
	public delegate void UnityAction();
	public delegate void UnityAction<T>(T arg);
}

namespace UnityEngine.UI {
	public partial class Graphic : Behaviour {
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
		public RectTransform rectTransform => GetComponent<RectTransform>();
		public Canvas canvas => GetComponentInParent<Canvas>();
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color.a = alpha;
		public void SetAllDirty() { }
	}
	public partial class MaskableGraphic : Graphic { }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public partial class Text : MaskableGraphic {
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
	}
	public partial class Image : MaskableGraphic {
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite, overrideSprite;
		public Type type;
		public float fillAmount = 1;
		public bool preserveAspect;
		public void SetNativeSize() { }
	}
	public partial class RawImage : MaskableGraphic {
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}
	public partial class Selectable : Behaviour {
		public bool interactable = true;
		public Graphic targetGraphic;
		public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
		public bool IsInteractable() => interactable && enabled;
	}
	public partial class Button : Selectable {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>What a tap on the button does: nothing unless it is active and interactable.</summary>
		public bool Press() {
			if (!isActiveAndEnabled || !interactable) return false;
			onClick.Invoke();
			return true;
		}
	}
	public partial class InputField : Selectable {
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		public string text = "";
		public int characterLimit;
		public SubmitEvent onEndEdit = new SubmitEvent();
		public SubmitEvent onValueChanged = new SubmitEvent();
	}
	public partial class Toggle : Selectable {
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public bool isOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
	}
}
