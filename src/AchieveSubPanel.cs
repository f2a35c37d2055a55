/*
 * Declares an empty sub panel type that adds nothing to SubPanelBase.
 */
using UnityEngine;

public class AchieveSubPanel : SubPanelBase {

}
