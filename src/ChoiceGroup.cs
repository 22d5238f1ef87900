/*
 * Shows at most one panel from Choices and passes the picked index to StatManager.PickWeapon, then
 * asks it to offer the next choice.
 */
using UnityEngine;

public class ChoiceGroup : MonoBehaviour 
{
	public StatManager MyStatManager;

	public RectTransform[] Choices;

	public bool Show;

	public void OnButtonPressed(int index)
	{
		MyStatManager.PickWeapon (index);
		ShowChoice (-1);

		MyStatManager.TryShowChoice ();
	}

	public void Awake()
	{
		ShowChoice (-1);
	}

	public void Init(StatManager _StatManager)
	{
		MyStatManager = _StatManager;
		ShowChoice (-1);
	}
	
	/// <summary>
	/// An index of -1 hides every panel and sets Show to false.
	/// </summary>
	public void ShowChoice(int index)
	{
		for (int i = 0; i < Choices.Length; i++) {
			Choices[i].anchoredPosition = Vector2.zero;
			Choices[i].gameObject.SetActive(i == index);
		}

		Show = index >= 0;
	}
}
