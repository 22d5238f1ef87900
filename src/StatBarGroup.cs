/*
 * Slides a stat-allocation panel in from the left while the bound StatManager has unspent points
 * and the choice group is hidden, and slides it back out otherwise. It copies stat levels into the
 * StatBar widgets and shows the point count as text. Init must run first, because UpdateRenderer
 * and the button handler read CurrentStatManager without a null check.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatBarGroup : MonoBehaviour {

	public StatBar[] StatBars;
    public Text StatPointLeftText;

    public StatManager CurrentStatManager;
	/// <summary>
	/// Point counts only go up from zero or drop by one while above zero, so -1 never matches and
	/// the first comparison always writes the text.
	/// </summary>
	private int ShownStat = -1;

	/// <summary>
	/// MoveSpeed is in anchored units per second, so the 240-unit slide from HideX to ShowX takes
	/// 0.6 s.
	/// </summary>
	private static float HideX	= -120;
	private static float ShowX	= 120;
	private static float YPos	= 191;
    private static int MoveSpeed = 400;
	public float CurrentX;
	public bool Show;

	public RectTransform MyRectTransform;
	public ChoiceGroup MyChoiceGroup;

	public void Init(StatManager _CurrentStatManager)
	{
		CurrentStatManager = _CurrentStatManager;
		UpdateRenderer ();

		CurrentX = HideX;
		Show = false;
		MyRectTransform.anchoredPosition = new Vector2 (CurrentX, YPos);
	}

	public void Update()
	{
		if (CurrentStatManager != null) {
			if (!MyChoiceGroup.Show) {
				if (!Show && CurrentStatManager.StatPoints > 0) {
					Show = true;
					UpdateRenderer ();
				} else if (Show && CurrentStatManager.StatPoints == 0) {
					Show = false;
					UpdateRenderer ();
				}
			} else {
				Show = false;
			}

			if (ShownStat != CurrentStatManager.StatPoints) {
                StatPointLeftText.text = "x" + CurrentStatManager.StatPoints;
				ShownStat = CurrentStatManager.StatPoints;
			}
		}
			
		if (Show) {
			if (CurrentX < ShowX) {
				// Min and Max clamp the step so CurrentX stops exactly on the target and the
				// checks above stop moving it.
				CurrentX = Mathf.Min (CurrentX + MoveSpeed * Time.deltaTime, ShowX);
				MyRectTransform.anchoredPosition = new Vector2 (CurrentX, YPos);
			}
		} else {			
			if (CurrentX > HideX) {
				CurrentX = Mathf.Max (CurrentX - MoveSpeed * Time.deltaTime, HideX);
				MyRectTransform.anchoredPosition = new Vector2 (CurrentX, YPos);
			}

		}
	}

	public void OnButtonPressed(int index)
	{
		CurrentStatManager.AddStat (index);
		UpdateRenderer ();
	}

	public void UpdateRenderer()
	{
		// Bars are matched to Stats by index, so StatBars must not be longer than Stats (6
		// entries).
		for (int i = 0; i < StatBars.Length; i++) {
			StatBars [i].SetNumber (CurrentStatManager.Stats [i]);
		}

		if (ShownStat != CurrentStatManager.StatPoints) {
            StatPointLeftText.text = "x" + CurrentStatManager.StatPoints;
			ShownStat = CurrentStatManager.StatPoints;
		}
	}
}
