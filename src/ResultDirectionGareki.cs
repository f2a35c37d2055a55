using UnityEngine;

/// <summary>
/// Declares a result direction that adds nothing to ResultDirectionBase.
/// </summary>
public class ResultDirectionGareki : ResultDirectionBase 
{

}
