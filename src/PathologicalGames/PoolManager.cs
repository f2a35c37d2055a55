using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

namespace PathologicalGames
{
    // [PoolManager](http://docs.poolmanager3.path-o-logical.com/en/latest/PoolManager.html#PathologicalGames.PoolManager)
    // is the main static class of PoolManager3. It contains all the pools and all the
    // settings for all of them. It provides a few other global controls
    // and event forwarding, but for the most part is just a container for all of
    // the pools. Don't be put off by its size. It's actually quite simple. Its
    // "pools" field is the core of the class and holds all of the pools.
    // It is a [SpawnPoolsDict](http://docs.poolmanager3.path-o-logical.com/en/latest/SpawnPoolsDict.html)
    // class (a wrapper for a Dictionary) that holds a group of
    // [SpawnPool](http://docs.poolmanager3.path-o-logical.com/en/latest/SpawnPool.html) classes, keyed by their name.
    // Youll learn more about the pools in the next page, [SpawnPools & SpawnPool](http://docs.poolmanager3.path-o-logical.com/en/latest/SpawnPool-0.html). [PoolManager](http://docs.poolmanager3.path-o-logical.com/en/latest/PoolManager.html#PathologicalGames.PoolManager) is shorthand for [PathologicalGames.PoolManager](http://docs.poolmanager3.path-o-logical.com/en/latest/PoolManager.html#PathologicalGames.PoolManager).
    /// <summary>
    /// Generic Static Access Class for PoolManager instances
    /// </summary>
    public static class PoolManager
    {
        /// <summary>
        /// The one shared collection of all spawn pools, keyed by pool name.
        /// </summary>
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>
    /// Internal Generic Static Access Util Class
    /// Code exists here because something isn't allowed.
    /// </summary>
    public static class PoolManagerUtils       // [PoolManagerUtils](http://docs.poolmanager3.path-o-logical.com/en/latest/PoolManager.html#PathologicalGames.PoolManagerUtils)
    {
        /// <summary>
        /// Thin wrappers so the pooling code goes through one place for GameObject activation and
        /// hierarchy checks.
        /// </summary>
        internal static void SetActive(GameObject obj, bool state)
        {
            obj.SetActive(state);
        }

        internal static bool activeInHierarchy(GameObject obj)
        {
            return obj.activeInHierarchy;
        }

    }
}
