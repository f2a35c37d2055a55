using UnityEngine;

/// <summary>
/// Declares a sub panel that adds nothing to SubPanelBase.
/// </summary>
public class ResultMainSubPanel : SubPanelBase
{
}
