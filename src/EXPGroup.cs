/*
 * Drives the experience bar and the level label from a StatManager, easing the bar toward the
 * current fill each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class EXPGroup : MonoBehaviour 
{
	
	public StatManager CurrentStatManager;

	public RectTransform YellowBar;
	public Text LevelText;

	private float CurrentAlpha;
	/// <summary>
	/// Starting at -1 forces the label to be written on the first Update.
	/// </summary>
	private int CurrentLevelText = -1;

	Vector2 FullPos = new Vector2(0, 0);
	Vector2 FullSiz = new Vector2(292.3f, 30);
	Vector2 SmallPos = new Vector2(-130, 0);
	Vector2 SmallSiz = new Vector2(30, 30);

	public void Init(StatManager _CurrentStatManager)
	{
		CurrentStatManager = _CurrentStatManager;
		UpdateRenderer ();
	}

	public void Update()
	{
		if (CurrentStatManager != null)
		{
			// The fill is EXP over EXPRequired, clamped to 0..1, or full at MAX_LEVEL.
			float t = CurrentStatManager.Level == StatManager.MAX_LEVEL ? 1f : Mathf.Clamp01 ((float)CurrentStatManager.EXP/ CurrentStatManager.EXPRequired());
			if (CurrentAlpha != t)
			{
				// Closes 5*deltaTime of the gap each frame; for example, from 0 toward 1 at a
				// deltaTime of 0.02 it reaches 0.1.
				CurrentAlpha += (t - CurrentAlpha) * Time.deltaTime * 5;
				UpdateRenderer();
			}

			if (CurrentLevelText != CurrentStatManager.Level)
			{
				LevelText.text = string.Format("Lv.{0}", CurrentStatManager.Level);
				CurrentLevelText = CurrentStatManager.Level;
			}
		}
	}

	public void UpdateRenderer()
	{
		// The bar grows from a 30-wide square at x -130 to its full width of 292.3 at x 0.
		YellowBar.anchoredPosition = Vector2.Lerp(SmallPos, FullPos, CurrentAlpha);
		YellowBar.sizeDelta = Vector2.Lerp(SmallSiz, FullSiz, CurrentAlpha);
	}

}
