/*
 * Declares a sub-panel type with no members beyond SubPanelBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainSubPanel : SubPanelBase
{

}
