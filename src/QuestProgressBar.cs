/*
 * Shows progress as both a fill amount and a "curr/max" label; for example, 3 of 5 gives 0.6 and
 * "3/5".
 */
using UnityEngine;

public class QuestProgressBar : MonoBehaviour {
	UIProgressBar uiProgressBar;
	UILabel label;
	int max = 0;

	/// <summary>
	/// Components are looked up here, so init and setValue work only after Start has run.
	/// </summary>
	void Start() {
		uiProgressBar = GetComponent<UIProgressBar>();
		label = GetComponent<UILabel>();
	}

	public void init(int curr, int max) {
		this.max = max;
		setValue(curr);
	}

	public void setValue(int curr) {
		uiProgressBar.value = (float)curr/max;
		label.text = string.Format("{0}/{1}", curr, max);
	}
}
