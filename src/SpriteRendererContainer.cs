/*
 * Reuses SpriteRenderer instances per frame in the same way as NameObjectContainer: StartOfFrame
 * rewinds, GetObject hands out or creates, and EndOfFrame parks leftovers at HidePosition. Unlike
 * that pool, new instances are not reparented or rescaled, so they are created at the scene root.
 */
using UnityEngine;

public class SpriteRendererContainer 
{
	private static Vector3 HidePosition = new Vector3(150, 350, 0);

	private SpriteRenderer[] pool;
	private SpriteRenderer Prefab;
	private int PoolSize;
	private int CurrentCount;
	private int InitalizedCount;
	private int LastUsed;

	public SpriteRendererContainer(SpriteRenderer _Prefab, int _PoolSize, int _InitalizationCount = 0)
	{
		// Clones copy the prefab's position, so new instances also start at HidePosition.
		_Prefab.transform.position = HidePosition;

		_PoolSize = Mathf.Max(_PoolSize, 1);

		Prefab = _Prefab;
		InitalizedCount = _InitalizationCount;
		CurrentCount = 0;
		PoolSize = _PoolSize;
		pool = new SpriteRenderer[PoolSize];
		for (int i = 0; i < InitalizedCount; ++i)
		{
			pool[i] = Object.Instantiate<SpriteRenderer>(Prefab);
		}
	}

	public void StartOfFrame()
	{
		LastUsed = CurrentCount;
		CurrentCount = 0;
	}

	public SpriteRenderer GetObject()
	{
		// A new instance is created only when every existing one is already handed out this frame;
		// the array doubles as InitalizedCount reaches PoolSize.
		if (CurrentCount >= InitalizedCount)
		{
			++InitalizedCount;
			if (InitalizedCount >= PoolSize) // Need to expand our queue
			{
				SpriteRenderer[] newPool = new SpriteRenderer[PoolSize * 2];
				for(int i = 0; i < PoolSize; ++i)
				{
					newPool[i] = pool[i];
				}
				pool = newPool;
				PoolSize *= 2;
			}
			pool[CurrentCount] = Object.Instantiate<SpriteRenderer>(Prefab);
		}

		return pool[CurrentCount++];
	}

	public void EndOfFrame()
	{
		// Only instances used last frame but not this frame are moved; those beyond LastUsed are
		// already parked.
		for(int i = CurrentCount; i < LastUsed; ++i)
		{
			pool[i].transform.position = HidePosition;
		}
	}
}
