/*
 * Spawns visual effects from a pool named "Effect", choosing the prefab by the concrete EffectBase
 * subclass given as the type argument. Awake creates the pool and maps each prefab's runtime type
 * to the prefab. SetEffect<T> spawns from that pool, places the effect, resets its scale to one,
 * calls Init and returns it. It logs and returns null when no prefab of exactly type T is
 * registered, so a prefab of a subclass does not match. The scale overload applies its scale after
 * that reset, and RemoveEffect hands the instance back to the same pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using PathologicalGames;

public class EffectMgr : ManagerBase<EffectMgr>
{
        private const string POOL_NAME = "Effect";

        [SerializeField]
        private EffectBase[] effectPrefabs;
        Dictionary<Type, EffectBase> effectDic;

        protected override void Awake()
        {
                base.Awake();
                PathologicalGames.PoolManager.Pools.Create(POOL_NAME);

                initDic();
        }

        void initDic()
        {
                effectDic = new Dictionary<Type, EffectBase>();
                foreach (var p in effectPrefabs)
                {
                        // Dictionary.Add throws on a duplicate key, so each effect subclass may be
                        // listed only once in effectPrefabs.
                        effectDic.Add(p.GetType(), p);
                }
        }

        public EffectBase SetEffect<T>(Vector3 pos, Quaternion rot, Vector3 scale)
                where T : EffectBase
        {
                var effect = SetEffect<T>(pos, rot);
                effect.transform.localScale = scale;
                return effect;
        }

        public EffectBase SetEffect<T>(Vector3 pos)
                where T : EffectBase
        {
                return SetEffect<T>(pos, Quaternion.identity);
        }

        public EffectBase SetEffect<T>(Vector3 pos, Quaternion rot)
                where T : EffectBase
        {
                if (effectDic.ContainsKey(typeof(T)))
                {
                        var prefab = effectDic[typeof(T)];
                        var effect = PoolManager.Pools[POOL_NAME].Spawn(prefab.transform).GetComponent<EffectBase>();
                        effect.transform.position = pos;
                        effect.transform.rotation = rot;
                        effect.transform.localScale = Vector3.one;
                        effect.Init();

                        return effect;
                }
                else
                {
                        Debug.LogError("Effect Not Found : " + typeof(T).Name);
                        return null;
                }
        }

        public void RemoveEffect(EffectBase effect)
        {
                PoolManager.Pools[POOL_NAME].Despawn(effect.transform);
        }
}
