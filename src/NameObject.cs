/*
 * Caches a label's name and score and rewrites the UI text only when a value changes, avoiding
 * string building on unchanged frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameObject : MonoBehaviour 
{
	public string CurrentName;
	public Text CurrentText;
	public int CurrentScore;
	public Text CurrentScoreText;

	public void TrySettingName(string input)
	{
		if(!CurrentName.Equals(input))
		{
			CurrentText.text = input;
			CurrentName = input;
		}
	}

	public void TrySettingScore(int input)
	{
		if(CurrentScore != input)
		{
			// Below 1000 the score shows whole; up to 9999 it shows truncated tenths of thousands,
			// e.g. 2450 gives 2.4k; from 10000 it shows whole thousands, e.g. 15800 gives 15k.
			if(input < 1000)
			{
				CurrentScoreText.text = string.Empty + input;
			}
			else if(input < 10000)
			{
				CurrentScoreText.text = string.Empty + (input / 1000) + "." + (input % 1000 / 100) + "k";
			}
			else
			{
				CurrentScoreText.text = string.Empty + (input / 1000) + "k";
			}
			CurrentScore = input;
		}
	}
}
