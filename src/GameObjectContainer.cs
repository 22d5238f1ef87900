/*
 * Hands out pooled copies of a prefab frame by frame. Call StartOfFrame, then GetObject for each
 * object needed, then EndOfFrame, which moves any object used last frame but not this one to
 * HidePosition rather than deactivating it. New copies are made only when a frame needs more than
 * were ever created.
 */
using UnityEngine;

public class GameObjectContainer
{
	GameObject[] pool;
	GameObject Prefab;
	int PoolSize;
	int CurrentCount;
	int InitalizedCount;
	int LastUsed;
	
	static Vector3 HidePosition = new Vector3 (150, 350);
	
	public GameObjectContainer(GameObject _Prefab, int _PoolSize, int _InitalizationCount = 0)
	{
		_Prefab.gameObject.SetActive (true);
		_Prefab.transform.position = HidePosition;
		
		_PoolSize = Mathf.Max (_PoolSize, 1);
		Prefab = _Prefab;
		InitalizedCount = _InitalizationCount;
		CurrentCount = 0;
		PoolSize = _PoolSize;
		pool = new GameObject[PoolSize];
		
		for (int i = 0; i < InitalizedCount; i++) {
			pool [i] = Object.Instantiate (Prefab);
		}
	}
	
	public void StartOfFrame ()
	{
		LastUsed = CurrentCount;
		CurrentCount = 0;
	}
	
	public GameObject GetObject ()
	{
		
		if (CurrentCount >= InitalizedCount) {
			InitalizedCount++;
			if (InitalizedCount >= PoolSize) {
				// The array doubles once the count of created copies reaches PoolSize; for
				// example, the 4th copy with a size of 4 grows it to 8.
				GameObject[] newPool = new GameObject[PoolSize * 2];
				for (int i = 0; i < PoolSize; i++) {
					newPool [i] = pool [i];
				}
				pool = newPool;
				PoolSize *= 2;
			}
			pool [CurrentCount] = Object.Instantiate (Prefab);
		}
		return pool [CurrentCount++];
	}
	
	public void EndOfFrame ()
	{
		for (int i = CurrentCount; i < LastUsed; i++) {
			pool [i].transform.position = HidePosition;
		}
	}

}
