/*
 * Shows a stat level as filled bars and hides the add button once every bar is filled.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatBar : MonoBehaviour 
{
	public Color ColorScheme;
	public Image[] Bars;
	public GameObject AddButton;
	
	public void SetNumber(int num)
	{
		for(int i = 0; i < Bars.Length; ++i)
		{
			// For example, num 3 with 7 bars colors bars 0 to 2 and leaves bars 3 to 6 white.
			Bars[i].color = (i < num ? ColorScheme : Color.white);
		}

		AddButton.SetActive(num < Bars.Length);
	}
}
