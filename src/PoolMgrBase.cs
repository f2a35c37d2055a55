/*
 * Spawns and despawns prefabs of one PooledClass family. It uses a PathologicalGames pool named
 * after the class, or plain Instantiate and Destroy when isUsePool is off. The Set overloads find
 * a prefab by index or by concrete type, then share one path that places it, calls Init and counts
 * it. Remove lowers the count.
 */
using UnityEngine;
using System;
using PathologicalGames;
using System.Collections.Generic;


public class PoolMgrBase<PooledClass,T> : ManagerBase<T> 
where PooledClass : PooledClassBase 
where T : ManagerBase<T> {

	
	[SerializeField]
	protected PooledClass[] prefabs;
	Dictionary<Type,PooledClass> prefabDic;

	public int CurrentSpawnedNum {private set;get;}


	string POOL_NAME = typeof(PooledClass).Name;
	[SerializeField] bool isUsePool = true;

	protected override void Start() {
		base.Start();
		// The pool and the dictionary are built in Start, so a Set call made from another object's
		// Awake finds neither.
		if(isUsePool) {PoolManager.Pools.Create(POOL_NAME);}
		initDic();
		CurrentSpawnedNum = 0;
	}

	void initDic() {
		prefabDic = new Dictionary<Type, PooledClass>();
		foreach (PooledClass prefab in prefabs) {
			// The dictionary is keyed by concrete type, so two prefabs with the same component
			// type throw here.
			prefabDic.Add(prefab.GetType(),prefab);
		}
	}

	//生成メソッド
	public PooledClass Set(int index,Vector3 pos,Quaternion rot) {
		// An index outside the array returns null without logging, unlike the type overload.
		if(index < 0 || index >= prefabs.Length) {
			return null;
		} else {
			return Set(prefabs[index],pos,rot);
		}

	}
	public PooledClass Set<U>(Vector3 pos,Quaternion rot) where U : PooledClass {
		if(prefabDic.ContainsKey(typeof(U))) {
			var pooledClass = prefabDic[typeof(U)];
			return Set ( pooledClass,pos,rot);
		} else {
			Debug.LogError("Not Found : " + typeof(U).Name);
			return null;
		}

	}
	public PooledClass Set(PooledClass pooledPrefab,Vector3 pos,Quaternion rot) {
		PooledClass pooledObj;
		if(isUsePool) {
			pooledObj = PoolManager.Pools[POOL_NAME].Spawn(pooledPrefab.transform).GetComponent<PooledClass>();
		} else {
			pooledObj = Instantiate(pooledPrefab);
		}
		pooledObj.transform.position = pos;
		pooledObj.transform.rotation = rot;
		// Init runs after the position and rotation are set, so it sees the final placement. It
		// runs on every spawn, because pooled objects are reused.
		pooledObj.Init();
		CurrentSpawnedNum++;
		return pooledObj;
	}
	
	//デスポーンメソッド
	public void Remove(PooledClass pooledObj) {
		CurrentSpawnedNum--;
		if(isUsePool) {
			PoolManager.Pools[POOL_NAME].Despawn(pooledObj.transform);
		} else {
			Destroy(pooledObj.gameObject);
		}
	}

}
