/*
 * Declares a sub-panel type with no members beyond SubPanelBase.
 */
using UnityEngine;

public class FreeGiftSubPanel : SubPanelBase
{
}
