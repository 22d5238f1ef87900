/*
 * Pools GunInfo copies per frame. StartOfFrame remembers how many were handed out and rewinds the
 * counter; GetObject returns the next copy, creating one only past the created count; EndOfFrame
 * parks copies that are no longer used at HidePosition.
 */
using UnityEngine;

public class GunInfoContainer
{
	
	GunInfo[] pool;
	GunInfo Prefab;
	int PoolSize;
	int CurrentCount;
	int InitalizedCount;
	int LastUsed;
	
	static Vector3 HidePosition = new Vector3 (150, 350);
	
	public GunInfoContainer(GunInfo _Prefab, int _PoolSize, int _InitalizationCount = 0)
	{
		_Prefab.gameObject.SetActive (true);
		_Prefab.transform.position = HidePosition;
		
		_PoolSize = Mathf.Max (_PoolSize, 1);
		Prefab = _Prefab;
		InitalizedCount = _InitalizationCount;
		CurrentCount = 0;
		PoolSize = _PoolSize;
		pool = new GunInfo[PoolSize];
		
		for (int i = 0; i < InitalizedCount; i++) {
			pool [i] = Object.Instantiate (Prefab);
		}
	}
	
	public void StartOfFrame ()
	{
		LastUsed = CurrentCount;
		CurrentCount = 0;
	}
	
	public GunInfo GetObject ()
	{
		
		if (CurrentCount >= InitalizedCount) {
			InitalizedCount++;
			// Doubles the array when the created count reaches its size, copying over the existing
			// entries.
			if (InitalizedCount >= PoolSize) {
				GunInfo[] newPool = new GunInfo[PoolSize * 2];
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
