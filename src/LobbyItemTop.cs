/*
 * Drives the top strip of a card: a text line, a discount tag, a value tag, a new icon, a Live2D
 * icon and new or update badges. Every activate method calls reset first, and the add methods then
 * switch on single elements. tagNew and tagUpdate are null-checked, so a card prefab may leave
 * them out.
 */
using UnityEngine;

public class LobbyItemTop : MonoBehaviour
{
	public UILabel	topLabel;

	public UISprite tag_sprite; // 할인등 태그
	public UILabel	tag_label;
	public UILabel	tag_value;

	public GameObject newIcon;
	public UISprite	liveIcon;

	public GameObject	tagNew;
	public GameObject	tagUpdate;

	void Awake()
	{
		reset ();
	}

	/// <summary>
	/// The Live2D icon is shown only for an owned item that has Live2D.
	/// </summary>
	public LobbyItemTop activeSkin (string topLabel, bool existLive2D, bool isOwn)
	{
		reset ();
		this.topLabel.text = topLabel;
		if (isOwn)
			liveIcon.gameObject.SetActive (existLive2D);
		else
			liveIcon.gameObject.SetActive (false);
		return this;
	}

	public LobbyItemTop activeItem (string topLabel)
	{
		reset ();
		this.topLabel.text = topLabel;
		return this;
	}

	/// <summary>
	/// The icon is grayed rather than hidden when Live2D is off.
	/// </summary>
	public LobbyItemTop activeLive2D (bool enable)
	{
		liveIcon.GrayScale (!enable);
		return this;
	}

	public LobbyItemTop addNew ()
	{
		newIcon.SetActive (true);
		return this;
	}

	public LobbyItemTop addTag (string tag_label)
	{
		tag_sprite.gameObject.SetActive (true);
		this.tag_label.text = tag_label;

		return this;
	}

	public LobbyItemTop addTypeTag (bool isNew)
	{
		if (isNew)
		{
			if (tagNew != null)
				tagNew.SetActive (true);
		} else
		{
			if (tagUpdate != null)
				tagUpdate.SetActive (true);
		}
		return this;
	}

	public LobbyItemTop addValueTag (string tagValue)
	{
		tag_value.gameObject.SetActive (true);
		tag_value.text = tagValue;
		return this;
	}

	/// <summary>
	/// Runs on Awake and before each fill. The value tag text is cleared only when that label is
	/// assigned.
	/// </summary>
	public void reset ()
	{
		liveIcon.gameObject.SetActive (false);
		tag_sprite.gameObject.SetActive (false);
		newIcon.SetActive (false);
		topLabel.text = string.Empty;
		tag_label.text = string.Empty;

		if (tag_value != null)
			tag_value.text = string.Empty;

		if (tagNew != null)
			tagNew.SetActive (false);

		if (tagUpdate != null)
			tagUpdate.SetActive (false);
	}
}
