// Stands in for the Picker plug-in's scroll rect: scrolls its items along one axis and reports the item it settles on.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Picker {
	public class PickerScrollRect : MonoBehaviour {
		[Serializable]
		public class SelectItemEvent : UnityEvent<GameObject> { }

		public RectTransform.Axis layout = RectTransform.Axis.Horizontal;
		public PickerLayoutGroup content;
		public float scrollSpeed = 2000;
		// Called with the item's GameObject each time a scroll settles on an item.
		public SelectItemEvent onSelectItem = new SelectItemEvent();

		// The scroll position is the distance along the axis from the first item's centre.
		float position, target;
		bool scrolling;
		List<float> itemPositions = new List<float>();

		public float lastItemPosition {
			get { return itemPositions.Count == 0 ? 0 : itemPositions[itemPositions.Count - 1]; }
		}

		public void UpdateLayout() {
			itemPositions = content.SetLayout(layout);
			MoveContent();
		}

		public void ScrollTo(PickerItem item, bool immediate) {
			ScrollTo(itemPositions[item.transform.GetSiblingIndex()], immediate);
		}

		// Scrolls to the position, then settles on the item nearest to it.
		public void ScrollTo(float itemPosition, bool immediate) {
			target = Mathf.Clamp(itemPosition, 0, lastItemPosition);
			scrolling = !immediate;
			if (immediate) {
				position = target;
				Settle();
			}
		}

		public void ScrollToNearItem(bool immediate) {
			ScrollTo(position, immediate);
		}

		void Update() {
			if (scrolling) {
				position = Mathf.MoveTowards(position, target, scrollSpeed * Time.unscaledDeltaTime);
				MoveContent();
				if (position == target) {
					scrolling = false;
					Settle();
				}
			}
		}

		void Settle() {
			if (itemPositions.Count == 0) {
				MoveContent();
				return;
			}
			int nearest = 0;
			for (int i = 1; i < itemPositions.Count; i++) {
				if (Mathf.Abs(itemPositions[i] - position) < Mathf.Abs(itemPositions[nearest] - position)) {
					nearest = i;
				}
			}
			position = itemPositions[nearest];
			MoveContent();
			onSelectItem.Invoke(content.transform.GetChild(nearest).gameObject);
		}

		// Moves the content so that the scroll position is at the centre of this rect.
		void MoveContent() {
			content.transform.localPosition = layout == RectTransform.Axis.Horizontal ? new Vector3(-position, 0, 0) : new Vector3(0, position, 0);
		}
	}
}
