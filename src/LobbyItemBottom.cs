/*
 * Lays out the bottom strip of a card: a top line, a main price line, an optional currency icon, a
 * struck-through original price and an optional description. The default label positions are read
 * once in Awake, and every entry point either resets them or moves them on purpose. active starts
 * each fill, and addIcon, modify and addDesc adjust the result.
 */
using UnityEngine;
public class LobbyItemBottom : MonoBehaviour
{
	const int DESC_FONT_SIZE = 18;
	const int DEFAULT_FONT_SIZE = 24;
	public UILabel label;
	public UILabel addLabel;
	public UILabel secondLabel;
	public UISprite icon;
	public UILabel subLabel;

	Vector2 default_secondLabel_pos;
	Vector2 default_subLabel_pos;
	Vector2 icon_secondLabel_pos;
	Vector2 icon_subLabel_pos;


	void Awake ()
	{
		// Only the y of the scene positions is kept: x 0 is used without an icon and x 15 leaves
		// room for the icon.
		default_secondLabel_pos = new Vector2 (0f, secondLabel.transform.localPosition.y);
		default_subLabel_pos = new Vector2 (0f, subLabel.transform.localPosition.y);
		icon_secondLabel_pos = new Vector2 (15f, secondLabel.transform.localPosition.y);
		icon_subLabel_pos = new Vector2 (15f, subLabel.transform.localPosition.y);
	}

	public LobbyItemBottom active (string mainLabel, string topLabel)
	{
		reset ();
		return SetLabel (mainLabel, topLabel);
	}

	LobbyItemBottom SetLabel (string mainLabel, string topLabel)
	{
		// The first argument goes to secondLabel, the price line, and the second to label, the
		// line above it.
		label.text = topLabel;
		secondLabel.text = mainLabel;
		secondLabel.transform.localPosition = default_secondLabel_pos;
		subLabel.transform.localPosition = default_subLabel_pos;
		return this;
	}

	public void activeLock (string text)
	{
		// The current top text is kept. The sub label is hidden, so a later modify adds no
		// discount.
		active (text, label.text);
		subLabel.gameObject.SetActive (false);
		secondLabel.transform.localPosition = default_secondLabel_pos;
		subLabel.transform.localPosition = default_subLabel_pos;
		icon.gameObject.SetActive (false);
	}

	public LobbyItemBottom modify (string mainLabel)
	{
		if (!subLabel.gameObject.activeSelf)
			return this;

		addSubLabel (secondLabel.text);
		secondLabel.text = mainLabel;

		return this;
	}

	public void addSubLabel (string text)
	{
		// Null or empty text is stored as is, without strike tags.
		if (string.IsNullOrEmpty (text))
		{
			subLabel.text = text;
			return;
		}

		subLabel.text = string.Format ("[s]{0}[-]", text);
	}

	public LobbyItemBottom addIcon (string spriteName)
	{
		// The price line grows to fit beside the icon; reset restores ShrinkContent at 208 by 26.
		secondLabel.overflowMethod = UILabel.Overflow.ResizeFreely;

		if (string.IsNullOrEmpty (spriteName))
		{
			icon.gameObject.SetActive (false);
			secondLabel.transform.localPosition = default_secondLabel_pos;
			subLabel.transform.localPosition = default_subLabel_pos;
			return this;
		}

		icon.gameObject.SetActive (true);
		icon.spriteName = spriteName;

		secondLabel.transform.localPosition = icon_secondLabel_pos;
		subLabel.transform.localPosition = icon_subLabel_pos;

		return this;
	}

	public LobbyItemBottom addDesc (string desc)
	{
		if (string.IsNullOrEmpty (desc))
			return this;

		// The current top text moves into addLabel, and the description takes its place at the
		// smaller font size.
		addLabel.gameObject.SetActive (true);
		addLabel.text = label.text;

		label.text = desc;
		label.fontSize = DESC_FONT_SIZE;

		return this;
	}

	public void reset ()
	{
		
		secondLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		secondLabel.SetDimensions (208, 26);

		label.text = string.Empty;
		label.fontSize = DEFAULT_FONT_SIZE;
		secondLabel.text = string.Empty;
		icon.gameObject.SetActive (false);
		subLabel.text = string.Empty;

		addLabel.text = string.Empty;
		addLabel.gameObject.SetActive (false);
		subLabel.gameObject.SetActive (true);

		secondLabel.transform.localPosition = default_secondLabel_pos;
		subLabel.transform.localPosition = default_subLabel_pos;
		
	}
}
