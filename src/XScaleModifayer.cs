/*
 * Rescales the object so its bounds width equals XMaxSize percent of screen width. This runs in
 * Awake, and also on every FixedUpdate unless calulateStartOnly is set. scaleDownOnly skips
 * growing. For example, 1000 pixels and an XMaxSize of 10 give 100.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour
{
	public bool scaleDownOnly = false;
	public bool calulateStartOnly = false;
	public float XMaxSize = 10;
	
	void Awake()
	{
		Calculate();
	}
	
	void FixedUpdate()
	{
		if (!calulateStartOnly)
			Calculate();
	}
	
	public void Calculate()
	{
      	Rect bounds = PreviewScreenUtil.getObjectBounds(gameObject);
      	float newSize = (float)Screen.width / 100 * XMaxSize;
		
      	if( (bounds.width < newSize) && scaleDownOnly )
			return;
		
		float scaleRatio = newSize / bounds.width;
		
		this.transform.localScale = this.transform.localScale*scaleRatio;
	}
}
