/*
 * Base for timed effects: Init starts a timer that, after lifeTime seconds, returns the effect to
 * the effect manager if it is still active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectBase : MonoBehaviour
{
    [SerializeField] protected float lifeTime = 1f;

    public virtual void Init()
    {
        StartCoroutine(DestroyAtEndOfLife());
    }

    protected virtual IEnumerator DestroyAtEndOfLife()
    {
        yield return new WaitForSeconds(lifeTime);
        OnDestroyEffect();
    }

    protected virtual void OnDestroyEffect()
    {
        if (gameObject.activeSelf)
        {
            SingletonMonoBehaviour<EffectMgr>.Instance.RemoveEffect(this);
        }
    }
}
