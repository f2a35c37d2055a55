/*
 * Component whose Awake is empty, so it adds no behavior.
 */
using UnityEngine;
using PathologicalGames;

public class Push : MonoBehaviour
{
    private void Awake()
    {

    }
}
