// Stands in for the Picker plug-in's item: marks a child of a PickerLayoutGroup as a pickable item.
using UnityEngine;

namespace Picker {
	public class PickerItem : MonoBehaviour {
	}
}
