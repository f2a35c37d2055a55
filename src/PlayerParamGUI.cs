using UnityEngine;

/// <summary>
/// Has no members and adds nothing beyond MonoBehaviour.
/// </summary>
public class PlayerParamGUI : MonoBehaviour
{
}
