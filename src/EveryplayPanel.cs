using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Empty panel component with no behaviour.
/// </summary>
public class EveryplayPanel : MonoBehaviour {

}
