// Stands in for the Picker plug-in's layout group: lines its children up along the picker's axis.
using System.Collections.Generic;
using UnityEngine;

namespace Picker {
	public class PickerLayoutGroup : MonoBehaviour {
		public float spacing;

		// Places each child's centre along the axis, the first at 0, and returns those positions.
		public List<float> SetLayout(RectTransform.Axis axis) {
			List<float> positions = new List<float>();
			float position = 0, lastHalf = 0;
			for (int i = 0; i < transform.childCount; i++) {
				RectTransform item = transform.GetChild(i).GetComponent<RectTransform>();
				float half = (axis == RectTransform.Axis.Horizontal ? item.sizeDelta.x : item.sizeDelta.y) / 2;
				if (i > 0) {
					position += lastHalf + spacing + half;
				}
				lastHalf = half;
				positions.Add(position);
				item.localPosition = axis == RectTransform.Axis.Horizontal ? new Vector3(position, 0, 0) : new Vector3(0, -position, 0);
			}
			return positions;
		}
	}
}
