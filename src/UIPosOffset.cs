/*
 * Repositions a RectTransform in Awake against a 300-unit half-height and a matching aspect-scaled
 * half-width. Negative offsets count from the positive edge, positive ones from the negative edge,
 * and x is then clamped. Forced reruns it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIPosOffset : MonoBehaviour {
	public int xOffset,yOffset;
	public int LeftLimit = int.MinValue;
	public int RightLimit= int.MaxValue;
	void Awake () {
		float hAbs = 300;
		float baseWidth = hAbs * Screen.width / Screen.height;
		
      	RectTransform t = GetComponent<RectTransform>();
		Vector2 temp = t.anchoredPosition;
		if (xOffset<0) temp.x = baseWidth+xOffset;
		if (xOffset>0) temp.x = -baseWidth+xOffset;
		if (yOffset<0) temp.y = hAbs+yOffset;
		if (yOffset>0) temp.y = -hAbs+yOffset;
		if (xOffset>0) 
			temp.x = Mathf.Max(temp.x, LeftLimit);
		else 
			temp.x = Mathf.Min(temp.x, RightLimit);
		t.anchoredPosition = temp;
	}

	public void Forced()
	{
		Awake();
	}
}
