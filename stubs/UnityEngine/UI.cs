// Stand-in for the engine's UI (UnityEngine.UI and the canvas types): state only, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine {
	/// <summary>
	/// Only WorldSpace, as 0, so renderMode starts as WorldSpace. In Unity, 0 is
	/// ScreenSpaceOverlay.
	/// </summary>
	public enum RenderMode { WorldSpace }
	public partial class Canvas : Behaviour {
		public RenderMode renderMode;
	}
	public partial class CanvasRenderer : Component {
		Color color = Color.white;
		public Color GetColor() => color;
		public void SetColor(Color c) => color = c;
		public float GetAlpha() => color.a;
	}
	public interface ICanvasRaycastFilter { }

	public partial class RectTransform : Transform {
		public enum Axis { Horizontal, Vertical }
		public Vector2 sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Built from sizeDelta and pivot alone, as if the anchors met at a point. Unity also uses
		/// the anchors and the parent's rect.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
	}
}

namespace UnityEngine.Events {
	[Serializable]
	public partial class UnityEvent {
		[SerializeField] List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction a) => calls.Add(a);
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) Host.Call(() => { a(); return null; }); }
	}
	[Serializable]
	public partial class UnityEvent<T> {
		[SerializeField] List<UnityAction<T>> calls = new List<UnityAction<T>>();
		public void AddListener(UnityAction<T> a) => calls.Add(a);
		public void Invoke(T v) { foreach (UnityAction<T> a in calls.ToArray()) Host.Call(() => { a(v); return null; }); }
	}
	public delegate void UnityAction();
	public delegate void UnityAction<T>(T arg);
}

namespace UnityEngine.UI {
	public partial class Graphic : Behaviour {
		public Color color = Color.white;
	}
	public partial class MaskableGraphic : Graphic { }
	public partial class Text : MaskableGraphic {
		public string text = "";
	}
	public partial class Image : MaskableGraphic {
		public Sprite sprite;
	}
	public partial class RawImage : MaskableGraphic {
		public Texture texture;
	}
	public partial class Selectable : Behaviour {
		public bool interactable = true;
		public Graphic targetGraphic;
		public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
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
		public string text = "";
	}
}
