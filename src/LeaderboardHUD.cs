/*
 * Every 0.8 seconds, sorts the list that AllTanks returns in place by TOTAL_EXP and writes up to
 * ten names with their totals into a Text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;

public class LeaderboardHUD : MonoBehaviour 
{

	public Text LeaderBoardText;

	private float delay;

	public void UpdateHud(TankManager manager)
	{
		// delay starts at 0, so the first call refreshes immediately.
		if ((delay -= Time.deltaTime) > 0)
		{
			return;
		}
		delay = 0.8f;
		var tanks = manager.AllTanks;
		SortByHighest (tanks);
		StringBuilder builder = new StringBuilder ();

		int length = Mathf.Min (tanks.Count, 10);
		for (int i = 0; i < length; i++)
		{
			TankController tank = tanks[i];
			builder.Append (tank.Name + " (" + tank.MyStatManager.TOTAL_EXP + ")\n");
		}

		LeaderBoardText.text = builder.ToString ();
	}

	/// <summary>
	/// An insertion sort, highest first, that moves a tank only when it is strictly above the one
	/// before it, so equal totals keep their order; for example, 5, 3, 8 becomes 8, 5, 3.
	/// </summary>
	void SortByHighest(List<TankController> tanks)
	{
		int count = tanks.Count;
		for (int i = 1; i < count; i++)
		{
			TankController tank = tanks[i];

			if (tank.MyStatManager.TOTAL_EXP >= tanks[i-1].MyStatManager.TOTAL_EXP)
			{
				int insertIndex = -1;
				for (int j = i-1; j >= 0; j--)
				{
					if (tank.MyStatManager.TOTAL_EXP > tanks[j].MyStatManager.TOTAL_EXP)
					{
						insertIndex = j;
					}
					else
					{
						break;
					}
				}

				if (insertIndex > -1)
				{
					tanks.RemoveAt(i);
					tanks.Insert(insertIndex, tank);
				}
			}
		}
	}


}
