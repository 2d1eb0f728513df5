/*
 * Fills one pooled lobby card with either a character or a skin: a picture masked by a shared
 * shader, a top strip for tags and the Live2D icon, a bottom strip for name and price, and an
 * extra strip for grade stars, the trial badge or a death countdown. Each Create method first
 * calls reset, so cards reused from a row keep nothing from their last use. The optional Add and
 * Set methods return the card so they can be chained after a Create call. Awake must run before
 * the first Create because setRect needs the shader and mask it loads.
 */
using UnityEngine;
using BlackSurvival.Model;


public class Lobby250Item : MonoBehaviour
{
	const string GEM_ICON = "Common_Gem";
	const string GOLD_ICON = "Common_Icon_Gold";
	public GameObject		fade;
	public UILabel			fadeLabel;
	public UITexture		textureObject;
	public UISprite		frame_add;
	public LobbyItemTop		top;
	public LobbyItemBottom		bottom;
	public LobbyItemAdd		add;
	public UIButton uiButton;
	UIDragScrollView			dragScrollView;

	Shader			skin_shader;
	Texture2D		maskTex;
	Material		mat;

	void Awake ()
	{
		// The drag forwarder and collider let a swipe that starts on a card scroll the parent
		// scroll view.
		dragScrollView = gameObject.AddComponent<UIDragScrollView> ();

		skin_shader = Shader.Find ("Unlit/Transparent Masked");
		maskTex = Resources.Load<Texture2D> ("Character/256");
		if (dragScrollView != null)
		{
			dragScrollView.scrollView = NGUITools.FindInParents<UIScrollView> (transform);
			NGUITools.AddWidgetCollider (gameObject);
		}
	}

	/// <summary>
	/// The grade stars show only for an owned character that is not on free trial, and a trial card
	/// shows the trial badge instead. The fade covers any character that is not owned.
	/// </summary>
	public Lobby250Item CreateCharacterCard (string nameLabel, Texture2D tex, int gradeCount, bool own, bool freetrial, bool isLive2D, Rect rect)
	{
		reset ();
		setTexture (tex);
		setRect (rect);
		bottom.active (nameLabel, "");
		// activeSkin shows the Live2D icon only when the character is owned, and activeLive2D
		// grays that icon when there is no Live2D.
		top.activeSkin ("", isLive2D, own).activeLive2D (isLive2D);

		if (!freetrial && own)
			add.setGrade (gradeCount);

		if (freetrial)
			add.setFreetrial ();

		if (own)
			fade.SetActive (false);
		else
			fade.SetActive (true);
		
		return this;
	}

	/// <summary>
	/// The Live2D icon appears when the skin is owned and has Live2D, but it always starts grayed;
	/// HaveLive2D can light it afterwards.
	/// </summary>
	public Lobby250Item CreateCharacterSkinCard (string skinName, Texture2D tex, string price, string priceIcon, Rect rect, bool existLive2D, bool own, Color frameColor)
	{
		reset ();
		setTexture (tex);
		setRect (rect);
		top.activeSkin ("", existLive2D, own).activeLive2D (false);

		// With no icon, the price string is shown as plain text. With an icon and a price that is
		// neither empty nor "0", the icon is added. An icon with price "0" falls through to the
		// localized not-purchasable text.
		if (string.IsNullOrEmpty (priceIcon))
		{
			bottom.active (price, skinName);
		}
		else if (price != "0" && !string.IsNullOrEmpty (price))
		{
			bottom.active (price, skinName).addIcon (priceIcon);
		}
		else
			bottom.active (LocalizationDB.Dynamic("구매 불가"), skinName);
		
		fade.SetActive (!own);

		AddColorFrame (frameColor);
		return this;
	}

	public Lobby250Item HaveLive2D (bool isLive2D)
	{
		top.activeLive2D (isLive2D);
		return this;
	}

	public Lobby250Item AddDiscountTag (int percent)
	{
		top.addTag (string.Format ("{0}%", percent));
		return this;
	}

	public Lobby250Item AddTypeTag(NewProductType type)
	{
		var isNew = type == NewProductType.NEW;
		top.addTypeTag (isNew);
		return this;
	}

	/// <summary>
	/// bottom.modify moves the current price into a struck-through sub label and shows this value
	/// as the price, so price "300" followed by AddDiscount(200) shows 200 under a struck 300. It
	/// does nothing while the sub label is hidden.
	/// </summary>
	public Lobby250Item AddDiscount(int discount)
	{
		bottom.modify (discount.ToString ());
		return this;
	}


	public Lobby250Item AddColorFrame (Color32 color)
	{
		frame_add.gameObject.SetActive (true);
		frame_add.color = color;
		return this;
	}

	public Lobby250Item HideFrame()
	{
		frame_add.gameObject.SetActive (false);
		return this;
	}

	public Lobby250Item AddFadeText (string text)
	{
		fadeLabel.text = text;
		return this;
	}

	/// <summary>
	/// A time of zero or less leaves the card unchanged. A positive time grays the picture and
	/// starts the countdown, whose expiry callback restores the colour.
	/// </summary>
	public Lobby250Item AddDeadMark(long time)
	{
		if (time > 0)
		{
			setTextureGrayScale (true);
			add.setDeadMark (time, () => setTextureGrayScale (false));
		}
		return this;
	}

	public Lobby250Item SetOnClickEvent (ArchButtonClickEvent callback, string optionText, int optionNumber)
	{
		// The ButtonProperty is reused across calls and handed to the callback, so the callback
		// reads the option values stored here.
		ButtonProperty prop = GetComponent<ButtonProperty> ();
		if (prop == null)
			prop = gameObject.AddComponent<ButtonProperty> ();
		
		prop.optionNumber = optionNumber;
		prop.optionText = optionText;
		
		// 컬렉션 화면에서는 따로 박스콜라이더를 추가해야 클릭이들어감
		if (GetComponent <BoxCollider2D> () == null)
			NGUITools.AddWidgetCollider (gameObject);

		// Clearing first keeps repeated calls from stacking handlers. The sound delegate is added
		// first, so it runs before the callback.
		uiButton.onClick.Clear ();
		uiButton.onClick.Add (new EventDelegate (() => SoundManager.Instance.GetFx ().PlaySoundFX (SoundFXType.UI_POPUP_OPEN)));
		uiButton.onClick.Add (new EventDelegate (() => callback.Invoke(prop)));
			
		return this;
	}

	void SkinShopNeedCharacterCheck (bool flag, string text)
	{
		if (!flag)
		{
			fade.SetActive (true);
			bottom.activeLock (text);
		}
	}

	void setTexture (Texture2D texture)
	{
		textureObject.mainTexture = texture;
	}

	/// <summary>
	/// Each card builds its material once and reuses it. The uv rect is copied into the shader so
	/// the mask lines up with the part of the texture that is shown, and MarkAsChanged makes NGUI
	/// redraw with it.
	/// </summary>
	void setRect (Rect rect)
	{
		textureObject.uvRect = rect;
		if (mat == null)
		{
			mat = new Material (skin_shader);
			mat.SetTexture ("_Mask", maskTex);
		}

		mat.SetFloat ("_UVRectX", textureObject.uvRect.x);
		mat.SetFloat ("_UVRectY", textureObject.uvRect.y);
		mat.SetFloat ("_UVRectWidth", textureObject.uvRect.width);
		mat.SetFloat ("_UVRectHeight", textureObject.uvRect.height);
		textureObject.material = mat;
		textureObject.MarkAsChanged ();
	}

	void setTextureGrayScale (bool gray)
	{
		textureObject.GrayScale (gray);
	}
	
	void disposeOfTex ()
	{
		if (textureObject.mainTexture != null)
		{
			textureObject.mainTexture = null;
		}
	}

	/// <summary>
	/// Clears the fade, gray tint, texture, frame, all three strips and the click handlers.
	/// </summary>
	public void reset ()
	{
		fade.SetActive (false);
		fadeLabel.text = "";
		setTextureGrayScale (false);
		disposeOfTex ();
		frame_add.gameObject.SetActive (false);
		
		top.reset ();
		bottom.reset ();
		add.reset ();

		uiButton.onClick.Clear ();
	}
}
