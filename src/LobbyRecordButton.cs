/*
 * Sets up a fixed 400 by 120 record button with a label, a new mark and a click callback that only
 * works when the record is complete. Check clears the new mark, and DisableButton drops the
 * callback and hides the button.
 */
using UnityEngine;


public class LobbyRecordButton : MonoBehaviour
{
	public UIWidget			widget;
	public UILabel			label;
	public GameObject		newIcon;
	public ArchTweenButton	button;

	readonly Vector2 recordSize = new Vector2 (400f, 120f);

	public void CreateRecordButton (bool isComplete, bool isNew, string label, EventDelegate callback)
	{
		widget.SetDimensions ((int)recordSize.x, (int)recordSize.y);
		this.label.text = label;

		newIcon.SetActive (isNew);
		// An incomplete record still receives the callback, but the button stays disabled until
		// EnableButton is called.
		button.isEnable (isComplete);
		button.SetClickCallback (callback);
	}

	public void EnableButton()
	{
		button.isEnable (true);
	}

	public void Check ()
	{
		if (newIcon.activeSelf)
			newIcon.SetActive (false);
	}

	public void DisableButton ()
	{
		reset ();
		gameObject.SetActive (false);
	}

	void reset ()
	{
		label.text = "";
		button.SetClickCallback (null);
	}
}
