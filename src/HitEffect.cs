/*
 * Hit effect that uses EffectBase's lifetime timer unchanged.
 */
using UnityEngine;
using PathologicalGames;

public class HitEffect : EffectBase
{
}
