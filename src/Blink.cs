/*
 * While enabled, hides and reshows the widget, label and sprite on the same object, keeping them
 * visible for onTime seconds and then hidden for offTime seconds in each cycle; OnEnable starts
 * the sequence by name, and OnDisable stops it and restores visibility.
 */
using UnityEngine;
using System.Collections;

public class Blink : MonoBehaviour
{
	public bool deactivateWhenDone = false;
	
	public float onTime		= 0.5f;
	public float offTime	= 0.75f;
	public int times		= -1;
	public UIWidget	widget;
	public UILabel	label;
	public UISprite	sprite;
	
	void Awake() {
		widget = transform.GetComponent<UIWidget>();
		label = transform.GetComponent<UILabel>();
		sprite = transform.GetComponent<UISprite>();
	}
	
	void OnEnable() {
		StartCoroutine("BlinkSequence");
	}
	
	IEnumerator BlinkSequence() {

		
		// A zero or negative count becomes 999999 cycles, and because the field itself is
		// overwritten, later enables reuse that value.
		if (times <= 0)
		{
			times = 999999;
		}
		
		for (int i = 0; i < times; ++i)
		{
			yield return new WaitForSeconds(onTime);
		
			// Alpha is only used when there is no sprite; a sprite is hidden by disabling it
			// instead.
			if (widget != null && sprite == null)
			{
				widget.alpha = 0;
			}
			
			if (label != null)
			{
				label.enabled = false;
			}
			
			if (sprite != null)
			{
				sprite.enabled = false;
			}
			
			yield return new WaitForSeconds(offTime);
		
			if (widget != null && sprite == null)
			{
				widget.alpha = 1;
			}
			
			if (label != null)
			{
				label.enabled = true;
			}
			
			if (sprite != null)
			{
				sprite.enabled = true;
			}

		}
	}
	
	void OnDisable() {
		// Stopping by name works because the coroutine was started by name. A stop in the off
		// phase shows the widget again, so the next enable starts visible.
		StopCoroutine("BlinkSequence");
		if (widget != null && sprite == null) { widget.alpha = 1; }
		if (label != null) { label.enabled = true; }
		if (sprite != null) { sprite.enabled = true; }
	}
}
