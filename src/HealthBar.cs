/*
 * Shows health by scaling Pivot's x to the percent, clamped to 0..1.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{

	public Transform Pivot;
	
	public void SetHealthPercent(float percent)
	{
		Pivot.localScale = new Vector3 (Mathf.Clamp01 (percent), 1);
	}
}
