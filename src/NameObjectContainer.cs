/*
 * Reuses NameObject instances each frame. StartOfFrame rewinds the cursor, GetObject hands out the
 * next instance and creates one when needed, and EndOfFrame moves any instance handed out last
 * frame but not this one to HidePosition. The three calls must bracket each frame in that order.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameObjectContainer 
{
	private static Vector3 HidePosition = new Vector3(150, 350, 0);

	private NameObject[] pool;
	private NameObject Prefab;
	private int PoolSize;
	private int CurrentCount;
	/// <summary>
	/// Number of slots holding instances; LastUsed is how many were handed out in the previous
	/// frame.
	/// </summary>
	private int InitalizedCount;
	private int LastUsed;

	public NameObjectContainer(NameObject _Prefab, int _PoolSize, int _InitalizationCount = 0)
	{
		_Prefab.transform.position = HidePosition;

		// Kept at least 1 so that doubling the array actually grows it.
		_PoolSize = Mathf.Max(_PoolSize, 1);

		Prefab = _Prefab;
		InitalizedCount = _InitalizationCount;
		CurrentCount = 0;
		PoolSize = _PoolSize;
		pool = new NameObject[PoolSize];
		for (int i = 0; i < InitalizedCount; ++i)
		{
			pool[i] = MonoBehaviour.Instantiate<NameObject>(Prefab);
			pool[i].transform.SetParent(_Prefab.transform.parent);
			pool[i].transform.localScale = _Prefab.transform.localScale;
		}
	}

	public void StartOfFrame()
	{
		LastUsed = CurrentCount;
		CurrentCount = 0;
	}

	public NameObject GetObject()
	{
		if (CurrentCount >= InitalizedCount)
		{
			++InitalizedCount;
			// Growth doubles the array when InitalizedCount reaches PoolSize, e.g. size 4 becomes
			// 8 as the fourth instance is created, which keeps the slot at CurrentCount in range.
			if (InitalizedCount >= PoolSize) // Need to expand our queue
			{
				NameObject[] newPool = new NameObject[PoolSize * 2];
				for(int i = 0; i < PoolSize; ++i)
				{
					newPool[i] = pool[i];
				}
				pool = newPool;
				PoolSize *= 2;
			}
			pool[CurrentCount] = Object.Instantiate<NameObject>(Prefab);
			pool[CurrentCount].transform.SetParent(Prefab.transform.parent);
			pool[CurrentCount].transform.localScale = Prefab.transform.localScale;
		}

		return pool[CurrentCount++];
	}

	public void EndOfFrame()
	{
		// Slots from this frame's count up to last frame's count were used before but not now, so
		// only those are parked.
		for(int i = CurrentCount; i < LastUsed; ++i)
		{
			pool[i].transform.position = HidePosition;
		}
	}
}
