/*
 * Shows the entered character in the lobby room and redraws its skin only when the skin code or
 * death state has changed since the last draw. A dead character is drawn in grayscale, and the
 * Live2D choice comes from the product manager.
 */
using UnityEngine;

public class LobbyRoomCharacter : MonoBehaviour
{
	public SkinRenderer characterRenderer;
	public UIPanel	widget;

	int currentSkinCode;
	bool isDead;

	void Init (BlackSurvival.Model.Character character)
	{
		if (IsSameSkin((int)character.activeCharacterSkinType, character.characterStatus == BlackSurvival.Model.CharacterStatus.DEAD))
			return;

		SetCharacter ();
	}

	/// <summary>
	/// Besides comparing, a mismatch stores the new code and state, so the next call with the same
	/// values returns true.
	/// </summary>
	bool IsSameSkin(int skincode, bool isDead)
	{
		if (currentSkinCode != skincode || this.isDead != isDead)
		{
			currentSkinCode = skincode;
			this.isDead = isDead;

			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Resetting the code forces a redraw on the next Show unless the character's skin code is also
	/// 0 and its death state is unchanged.
	/// </summary>
	public void Clear()
	{
		currentSkinCode = 0;
	}

	void SetCharacter ()
	{
		characterRenderer.SetSkin (currentSkinCode, 
			MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsActiveLive2D(currentSkinCode)
		);
		characterRenderer.GrayScale(isDead);
	}

	public void Show (bool isShow)
	{
		// The skin is refreshed before every show or hide, so hiding also records the current
		// state.
		Init (Lobby.inst.lobby.EnterCharacter);
		
		if (isShow)
		{
			widget.gameObject.SetActive (true);
		}
		else
		{			
			widget.gameObject.SetActive (false);
		}
	}
}
