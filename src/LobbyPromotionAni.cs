/*
 * Plays the character promotion sequence on a lobby panel. SetAni resets the animated objects to a
 * start pose and fills the frame with the character's name, portrait and current stars. It then
 * chains DOTween completion callbacks (Step1 to Step4) that drop the hanging frame in and bounce
 * it. Step4 branches on isPromoSuccess into one of two coroutines that time the rest with
 * WaitForSeconds and start helper coroutines, each changing a size or alpha field by one step and
 * restarting itself until a limit. Both branches lift the frame away and end in ExitAuto, which
 * calls Close; IsDoingAction stays true from the reset until Close.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using BlackSurvival.Model;

public class LobbyPromotionAni : Lobby_Panel<LobbyPromotionAni>
{	
	/// <summary>
	/// Shown only during the success sequence; every reset, exit and kill path switches it off
	/// again.
	/// </summary>
	public GameObject wing;
	private GameObject objSubject;
	private Transform transSubject;

	private GameObject objLope;
	
	private GameObject objSkipBtn;
	private Transform transPromoCharGrade;
	
	private UILabel lbPromoInfo;
	private UILabel lbPromoSubInfo;
	private UILabel lbName;
	private UILabel lbBtnSkipOk;
	private UISprite sprClip;
	private UITexture texCharProfileImg;
	private UISprite sprEffectPromoRating;
	private UISprite sprNextGradeStar;
	private UISprite sprSubjectEffect_White;
	private Transform transSubjectFrame;
	private UISprite sprSubjectFrame;
	
	// 프로모션했을때 SUBJECT_EFFECT
	private float fSubjectEffect;
	// 프로모션 성공했을 때 INFO라벨 ALPHA
	private float fLabelPromoAlpha;
	// 프로모션했을때 등급별 별 이미지 크기
	private int nPromoW;
	/// <summary>
	/// Current size of the enlarged new-grade star, shrunk by ShowNextStarReduceSize.
	/// </summary>
	private int nPromoH;
	// 프로모션 성공했을 때 INFO라벨 크기
	private int nLabelPromoSize;
	
	//프로모션 진행할 캐릭터
	private Character selectedCharacter;	
	
	private CharacterGrade charPromoCurGrade;
	private CharacterGrade charPromoNextGrade;
	
	/// <summary>
	/// Step counter for the fail sway chain; it selects which swing OnPlayFailLoopNecklace plays
	/// next.
	/// </summary>
	private int nFailNum;
	
	/// <summary>
	/// Overwritten by SetAni before each run; Step4 reads it to pick the success or fail branch.
	/// </summary>
	public bool isPromoSuccess = true;
	
	/// <summary>
	/// Duration in seconds of each swing in the fail sway, so seven swings take about 1.05 s.
	/// </summary>
	private float waveTime = 0.15f;

	public bool IsDoingAction { get; private set; }

	/// <summary>
	/// Order matters: the grades must be stored before ShowUpgrade, because it draws the current
	/// stars from charPromoCurGrade, and the reset must come before the tweens start so each run
	/// begins from the same pose.
	/// </summary>
	public void SetAni(bool isPromoSuccess, Character curCharacter, CharacterGrade charPromoNextGrade, CharacterGrade charPromoCurGrade)
	{
		open();
		
		this.isPromoSuccess = isPromoSuccess;
		this.charPromoCurGrade = charPromoCurGrade;
		this.charPromoNextGrade = charPromoNextGrade;
		
		InitObjBeforStartPromoAni();
		ShowUpgrade(curCharacter);
	}
	
	protected override void _Awake()
	{
		SetOption(Options.Closable);
		
		lbPromoInfo = GameUtil.Bind<UILabel>(transform, "Panel/Result");
		lbPromoSubInfo = GameUtil.Bind<UILabel>(transform, "Panel/ResultFail");
		
		objSubject = transform.Find("Panel/Subject").gameObject;
		transSubject = objSubject.transform;
		
		objLope = transform.Find("Panel/Subject/SubjectLope").gameObject;
		sprClip = GameUtil.Bind<UISprite>(transform, "Panel/Subject/SubjectLope/SubjectClip");
		sprSubjectEffect_White = GameUtil.Bind<UISprite>(transform, "Panel/Subject/SubjectWhiteEffect");
		sprSubjectFrame = GameUtil.Bind<UISprite>(transform, "Panel/Subject/SubjectFame");
		transSubjectFrame = sprSubjectFrame.transform;
		texCharProfileImg = GameUtil.Bind<UITexture>(transform, "Panel/Subject/SubjectFame/Profile");
		
		sprNextGradeStar = null;
		sprEffectPromoRating = GameUtil.Bind<UISprite>(transform, "Panel/Subject/SubjectFame/GradeEffect");
		lbName = GameUtil.Bind<UILabel>(transform, "Panel/Subject/SubjectFame/Name");
		objSkipBtn = transform.Find("Panel/ConfirmButton").gameObject;
		transPromoCharGrade = GameUtil.Bind<Transform>(transform, "Panel/Subject/SubjectFame/Grade");
	}
	
	public void SetFisnishedCallback(Action action)
	{
		if(action == null)
		{
			ArchLogger.Error("[LobbyPromotionAni] SetFisnishedCallback : action is null");
			return;
		}
	}
	
	public void SetPromotionCharProfileImg(int _charSkinType)
	{
		texCharProfileImg.mainTexture = null;
		texCharProfileImg.mainTexture = GameDB.character.GetProfileSprite(_charSkinType);
	}
	
	public void SetPromotionCharName(Character selectedCharacter)
	{
		lbName.text = selectedCharacter.CharData.Name;
	}
	
	/// <summary>
	/// With the grade cast to n, children 0 to n-1 are shown at the normal 34x35 size and the rest
	/// hidden; for n = 3, children 0, 1 and 2 show. Resetting the size also undoes an enlarged star
	/// from an earlier run.
	/// </summary>
	public void SetPromotionCharGrade(CharacterGrade _charGrade)
	{
		for(int i = 0; i < transPromoCharGrade.childCount; i++)
		{
			if( i < (int)_charGrade )
			{
				transPromoCharGrade.GetChild(i).GetComponent<UISprite>().SetDimensions(34, 35);
				transPromoCharGrade.GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				transPromoCharGrade.GetChild(i).gameObject.SetActive(false);			
			}
		}
	}
	
	/// <summary>
	/// Picks child index-1, the last star that SetPromotionCharGrade shows for the same grade, and
	/// enlarges it to 50x52. Index must be between 1 and the child count, or GetChild is out of
	/// range.
	/// </summary>
	private void SetNextGradeStar(int index)
	{
		sprNextGradeStar = transPromoCharGrade.GetChild(index - 1).GetComponent<UISprite>();
		nPromoW = 50;
		nPromoH = 52;
		SetNextGradeStar_Size(nPromoW, nPromoH);			
		sprNextGradeStar.gameObject.SetActive(true);
	}
	
	public void ShowUpgrade(Character selectedCharacter)
	{
		// 프로모션 대상이되는 캐릭터 정보 obj에 적용
		this.selectedCharacter = selectedCharacter;
		SetPromotionCharName(selectedCharacter);
		SetPromotionCharProfileImg(selectedCharacter.activeCharacterSkinType);
		SetPromotionCharGrade(charPromoCurGrade);		
		
		ShowCharAniPromotion();
	}
	
	/// <summary>
	/// Puts the subject off screen at (-150, 620), with the frame, rope and clip at fixed offsets
	/// and zero rotation, so a replay starts from the same pose as the first run.
	/// </summary>
	public void InitObjBeforStartPromoAni()
	{
		wing.SetActive(false);

		IsDoingAction = true;
		objSkipBtn.SetActive(false);
		objSubject.SetActive(true);
		lbPromoInfo.gameObject.SetActive(false);
		lbPromoSubInfo.gameObject.SetActive(false);
		
		sprSubjectEffect_White.gameObject.SetActive(false);
		SetActiveSubjectBox(true);
		SetActivePromotionRatingLightCover(false);
		
		transSubject.localPosition = new Vector2(-150.0f, 620.0f);
		transSubjectFrame.localPosition = new Vector2(0.0f, 235.0f);
		objLope.transform.localPosition = new Vector2(0.0f, 504.0f);
		
		sprSubjectEffect_White.transform.localPosition = new Vector2(0.0f, -10.0f);
		
		objLope.transform.localRotation = Quaternion.Euler(Vector3.zero);
		sprClip.transform.localRotation = Quaternion.Euler(Vector3.zero);
		transSubjectFrame.localRotation = Quaternion.Euler(Vector3.zero);
	}
	
	/// <summary>
	/// Kills tweens left on these targets before starting new ones, so an interrupted earlier run
	/// cannot keep moving them.
	/// </summary>
	public void ShowCharAniPromotion()
	{
		transSubject.DOKill();
		transSubjectFrame.DOKill();
		sprClip.transform.DOKill();
		
		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UPGRADE_START);
		
		Step1();
	}
	
	/// <summary>
	/// Three tweens start together. The subject drops to (0, -110) in 0.15 s, and only that tween
	/// continues the chain to Step2. The clip and frame punch-rotate at the same time, and the
	/// frame's completion starts a small extra shake outside the chain.
	/// </summary>
	private void Step1()
	{		
		sprClip.transform.DOPunchRotation(new Vector3(0, 0, -30), 1, 3, 20);
		transSubjectFrame.DOPunchRotation(new Vector3(0, 0, -60), 1, 3, 20)
			.OnComplete(ShakeLastMoveSubjectFrame);
		transSubject.DOLocalMove(new Vector2( 0.0f, -110.0f), 0.15f, true)
			.OnComplete(Step2);
	}
	
	/// <summary>
	/// Bounces the subject back up to y = 0 in 0.15 s.
	/// </summary>
	private void Step2()
	{
		transSubject.DOLocalMoveY(0.0f, 0.15f, true)
			.OnComplete(Step3);
	}
	
	/// <summary>
	/// One-second positional punch of 50 units upward with 4 vibrations, after which Step4 picks
	/// the result branch.
	/// </summary>
	private void Step3()
	{
		transSubject.DOPunchPosition( new Vector3(0, 50, 0), 1, 4, 1, false )
			.OnComplete(Step4);
	}
	
	private void Step4()
	{
		if(isPromoSuccess)
		{
			StartCoroutine( ShowPromo_Success() );			
		}
		else
		{
			StartCoroutine( ShowPromo_Fail() );	
		}
	}	
	
	private void ShakeLastMoveSubjectFrame()
	{
		transSubjectFrame.DOPunchRotation(new Vector3(0, 0, -2), 1, 3, 20);
	}
	
	/// <summary>
	/// Timeline from its start: sound at 0.5 s, the white flash and "Upgraded" label fade in, and
	/// the skip button appears. The wing shows at about 0.61 s, and at about 1.61 s the stars
	/// switch to the next grade with the new star enlarged. The label fades out, and at about 2.61
	/// s the star starts shrinking. At about 5.61 s the frame dips and rises away, and the panel
	/// closes 2 s later.
	/// </summary>
	private IEnumerator ShowPromo_Success()
	{			
		yield return new WaitForSeconds(0.5f);
		
		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UPGRADE_SUCCESS);
		
		yield return new WaitForSeconds(0.01f);		
		EffectControl.Play_Alpha_From_To( sprSubjectEffect_White.gameObject, 0.5f, 0.0f, 1.0f);
		EffectControl.Play_Alpha_From_To( lbPromoInfo.gameObject, 1.0f, 0.0f, 1.0f);
	
		SetPromotionInfoLabel( LocalizationControl.GetTextData(	eTextPath_01.Lobby_RUI,	eTextPath_02.Char_Upgrade, "Upgraded"), false );
		
		objSkipBtn.SetActive(true);
		
		yield return new WaitForSeconds(0.1f);	
		wing.SetActive(true);
		
		yield return new WaitForSeconds(1.0f);	
		// Redrawing the stars resets every one to 34x35, so the enlargement must come after this
		// call.
		SetPromotionCharGrade(charPromoNextGrade);
		SetNextGradeStar( (int)charPromoNextGrade );
		
		EffectControl.Play_Alpha_From_To( sprSubjectEffect_White.gameObject, 1.0f, 1.0f, 0.0f);
		yield return new WaitForSeconds(0.5f);	
		
		EffectControl.Play_Alpha_From_To( lbPromoInfo.gameObject, 2.0f, 1.0f, 0.0f );		
		
		yield return new WaitForSeconds(0.5f);		
		StartCoroutine( ShowNextStarReduceSize() );
		
		yield return new WaitForSeconds(3.0f);	
		
		// 문양 사라지는 연출
		transSubject.DOLocalMove( new Vector3(0, transSubject.localPosition.y - 10, 0), 0.2f, true );
		yield return new WaitForSeconds(0.2f);
		
		wing.SetActive(false);
		ReturnUpLoopNecklace();
		
		StartCoroutine(ExitAuto(2.0f));
	}
	
	/// <summary>
	/// The subject slams down to y = -121 with an InExpo ease. After that, the fail label, the rope
	/// sway, and the frame falling to (-100, -700) while it rotates an extra 70 degrees all run at
	/// once. After 2 s the frame is hidden and the label fades out; the subject then dips and rises
	/// away, and the panel closes 3 s later.
	/// </summary>
	private IEnumerator ShowPromo_Fail()
	{		
		yield return new WaitForSeconds(1.0f);
		
		transSubject.DOLocalMove( new Vector2( 0.0f, -121.0f), 0.15f, false ).SetEase(Ease.InExpo);
		yield return new WaitForSeconds(0.15f);
		
		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UPGRADE_FAIL);
		
		OnInitFailLabel();
		
		// Reset so the first call advances the counter to 1 and plays the first swing.
		nFailNum = 0;
		OnPlayFailLoopNecklace();
		
		transSubjectFrame.DOLocalMove( new Vector3(-100, -700, 0), 1.0f, true );
		transSubjectFrame.DOLocalRotate(new Vector3(0, 0, 70), 1.0f, RotateMode.LocalAxisAdd);
		
		StartCoroutine("IePlayFailLabel");
		objSkipBtn.SetActive(true);
		
		yield return new WaitForSeconds(2.0f);
		
		SetActiveSubjectBox(false);
		StartCoroutine("IePlayEndFailPromoInfo");
		
		yield return new WaitForSeconds(1.0f);
		transSubject.DOLocalMove( new Vector3(0, transSubject.localPosition.y - 10, 0), 0.2f, true );
		yield return new WaitForSeconds(0.2f);
		
		ReturnUpLoopNecklace();
		
		StartCoroutine(ExitAuto(3.0f));
	}
	
	/// <summary>
	/// Shrinks the star by 2x2 every 0.08 s: 50x52, then 48x50, and so on down to 36x38. At width
	/// 34 it snaps to 34x35, matching the other stars. One second later the shine plays at the
	/// position for the character's characterGrade.
	/// </summary>
	private IEnumerator ShowNextStarReduceSize()
	{			
		nPromoW -= 2;
		nPromoH -= 2;
		
		yield return new WaitForSeconds(0.08f);
		if(nPromoW > 34)
		{
			SetNextGradeStar_Size(nPromoW, nPromoH);
			StartCoroutine( ShowNextStarReduceSize() );
		}
		else
		{
			nPromoW = 34;
			nPromoH = 35;
			
			SetNextGradeStar_Size(nPromoW, nPromoH);
			
			yield return new WaitForSeconds(1.0f);
			OnInitRatingEffect( selectedCharacter.characterGrade );
		}		
	}
	
	
	// 빛반사 이펙트
	private void OnInitRatingEffect(CharacterGrade _charGrade)
	{
		// Moves the shine sprite onto the star slot for the grade; a grade outside these five
		// cases keeps the previous x position.
		switch(_charGrade)
		{
			case CharacterGrade.FIVE_STAR:				
				OnChangePromotionRatingPosition(-64.7f);
				break;
				
			case CharacterGrade.FOUR_STAR:
				OnChangePromotionRatingPosition(-31.0f);
				break;
				
			case CharacterGrade.THREE_STAR:
				OnChangePromotionRatingPosition(2.5f);
				break;
				
			case CharacterGrade.TWO_STAR:
				OnChangePromotionRatingPosition(36.0f);
				break;
				
			case CharacterGrade.ONE_STAR:
				OnChangePromotionRatingPosition(70.0f);
				break;
		}
		
		SetActivePromotionRatingLightCover(true);
		StartCoroutine("IeStartRatingEffect");
	}
	
	private IEnumerator IeStartRatingEffect()
	{
		// Shows frames _01, _02 and _03 for 0.1 s each, then hides the cover.
		for(int i = 1; i < 4; i++)
		{
			OnChangePromotionRatingImage( string.Format("Fx_CharDetail_Pic_starlight_{0:00}", i) );
			
			yield return new WaitForSeconds(0.1f);
		}
		
		SetActivePromotionRatingLightCover(false);
	}
	
	
	private void OnInitSubjectEffect()
	{
		fSubjectEffect = 0.2f;
		OnChangeAlphaSubjectEffect(0.0f);
		ActiveSubjectEffect(true);
	}
	
	// INFO 라벨 : SIZE 크게
	private void OnInitCharacterUpradeLabel()
	{
		nLabelPromoSize = 80;
		OnChangePromotionFondSize(nLabelPromoSize);
	}
	
	// 0.1초에 0.2씩 증가
	private IEnumerator IePlaySubjectEffect()
	{
		fSubjectEffect += 0.2f;
		
		yield return new WaitForSeconds(0.1f);
		if(fSubjectEffect < 1.0f)
		{
			OnChangeAlphaSubjectEffect(fSubjectEffect);
			StartCoroutine("IePlaySubjectEffect");
		}
		else
		{
			fSubjectEffect = 1.0f;
			OnChangeAlphaSubjectEffect(fSubjectEffect);
		}	
	}
	
	// 0.05초에 10씩 축소
	private IEnumerator IePlaytLabelPromotion()
	{
		nLabelPromoSize -= 10;
		
		yield return new WaitForSeconds(0.05f);
		if(nLabelPromoSize > 60)
		{
			OnChangePromotionFondSize(nLabelPromoSize);
			StartCoroutine("IePlaytLabelPromotion");
		}
		else
		{
			nLabelPromoSize = 60;
			OnChangePromotionFondSize(nLabelPromoSize);
		}
	}
	
	/// <summary>
	/// Each swing's rope tween calls this method again on completion, so the swings chain. The clip
	/// and rope rotate in opposite directions with a swing that shrinks over 8, 7, 4, 2, 2, 2, and
	/// 0 degrees. After the seventh swing the counter reaches 8, which has no case, so the chain
	/// stops.
	/// </summary>
	private void OnPlayFailLoopNecklace()
	{
		nFailNum++;
		
		switch(nFailNum)
		{
			case 1:				
				sprClip.transform.DOLocalMoveX(3, waveTime, false);
				sprClip.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, 8.0f), waveTime, RotateMode.Fast);
				objLope.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, -8.0f), waveTime, RotateMode.Fast)
					.OnComplete(OnPlayFailLoopNecklace);
				break;
				
			case 2:
				sprClip.transform.DOLocalMoveX(-2, waveTime, false);
				sprClip.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, -7.0f), waveTime, RotateMode.Fast);
				objLope.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, 7.0f), waveTime, RotateMode.Fast)
					.OnComplete(OnPlayFailLoopNecklace);
				break;
				
			case 3:
				sprClip.transform.DOLocalMoveX(1, waveTime, false);
				sprClip.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, 4.0f), waveTime, RotateMode.Fast);
				objLope.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, -4.0f), waveTime, RotateMode.Fast)
					.OnComplete(OnPlayFailLoopNecklace);
				break;
				
			case 4:
				sprClip.transform.DOLocalMoveX(-1, waveTime, false);
				sprClip.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, -2.0f), waveTime, RotateMode.Fast);
				objLope.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, 2.0f), waveTime, RotateMode.Fast)
					.OnComplete(OnPlayFailLoopNecklace);
				break;
				
			case 5:
				sprClip.transform.DOLocalMoveX(1, waveTime, false);
				sprClip.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, 2.0f), waveTime, RotateMode.Fast);
				objLope.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, -2.0f), waveTime, RotateMode.Fast)
					.OnComplete(OnPlayFailLoopNecklace);
				break;
				
			case 6:
				sprClip.transform.DOLocalMoveX(-1, waveTime, false);
				sprClip.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, -2.0f), waveTime, RotateMode.Fast);
				objLope.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, 2.0f), waveTime, RotateMode.Fast)
					.OnComplete(OnPlayFailLoopNecklace);
				break;
				
			case 7:
				sprClip.transform.DOLocalMoveX(0, waveTime, false);
				sprClip.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, 0.0f), waveTime, RotateMode.Fast);
				objLope.transform.DOLocalRotate( new Vector3(0.0f, 0.0f, 0.0f), waveTime, RotateMode.Fast)
					.OnComplete(OnPlayFailLoopNecklace);
				break;
		}
	}
	
	private void ReturnUpLoopNecklace()
	{
		// Lifts the subject to y = 700 over 1 s, out of view.
		transSubject.DOLocalMove( new Vector3(0, 700.0f, 0), 1.0f, true );	
	}
	
	/// <summary>
	/// Sets the label to the fail text at size 60 and, with flag true, shows the parenthesised
	/// sub-label too.
	/// </summary>
	private void OnInitFailLabel()
	{
		EffectControl.Play_Alpha_From_To( lbPromoInfo.gameObject, 1.0f, 0.0f, 1.0f);
		
		nLabelPromoSize = 60;
		OnChangePromotionFondSize(nLabelPromoSize);
		
		SetPromotionInfoLabel( LocalizationControl.GetTextData(eTextPath_01.Lobby_RUI, eTextPath_02.Char_Upgrade, "Upgrade_Fail"), true );
	}
	
	/// <summary>
	/// Raises the alpha of both labels by 0.1 every 0.1 s and restarts itself by name until the
	/// alpha reaches 1.
	/// </summary>
	private IEnumerator IePlayFailLabel()
	{
		fLabelPromoAlpha += 0.1f;
		
		yield return new WaitForSeconds(0.1f);
		if(fLabelPromoAlpha < 1.0f)
		{
			OnChangePromotionLabelAlpha(fLabelPromoAlpha);
			StartCoroutine("IePlayFailLabel");
		}
		else
		{
			fLabelPromoAlpha = 1.0f;
			OnChangePromotionLabelAlpha(fLabelPromoAlpha);
		}	
	}
	
	/// <summary>
	/// Reverse of IePlayFailLabel. Once the alpha reaches 0, it also clears the label text.
	/// </summary>
	private IEnumerator IePlayEndFailPromoInfo()
	{
		fLabelPromoAlpha -= 0.1f;
		
		yield return new WaitForSeconds(0.1f);
		if(fLabelPromoAlpha > 0.0f)
		{
			OnChangePromotionLabelAlpha(fLabelPromoAlpha);
			StartCoroutine("IePlayEndFailPromoInfo");
		}
		else
		{
			fLabelPromoAlpha = 0.0f;
			OnChangePromotionLabelAlpha(fLabelPromoAlpha);
			
			SetPromotionInfoLabel("" ,false);
		}	
	}
	
	/// <summary>
	/// Calls Close only if the panel's object is still active, so nothing happens if it was
	/// deactivated in the meantime, for example by an earlier close.
	/// </summary>
	private IEnumerator ExitAuto(float waitTime = 3.0f)
	{
		yield return new WaitForSeconds(waitTime);
		
		if(gameObject.activeSelf)
		{
			Close();	
		}
	}
	
	public void OnClickButton(ButtonProperty property)
	{		
		// Only the "Confirm" option reacts; other option texts are ignored.
		switch(property.optionText)
		{
			case "Confirm":
				Close();				
				break;
		}
	}
	
	public void Close()
	{				
		// Refreshes the lobby's entered character only when it has the same character class as the
		// promoted one.
		if(selectedCharacter != null && selectedCharacter.characterClass == Lobby.inst.lobby.EnterCharacter.characterClass)
		{
			Lobby.inst.lobby.UpdateEnterCharacter(selectedCharacter);
		}
				
		if(LobbyCharacterDetail.Instance != null)
		{
			LobbyCharacterDetail.Instance.SetSelectedCharacter(selectedCharacter.characterClass);
			LobbyCharacterDetail.Instance.SetDataRequestCharacters(selectedCharacter.characterClass);
		}
		
		// Stops the tweens on these targets so nothing keeps moving the hidden panel's objects
		// after it closes.
		KillAnimation();
		
		if(objSkipBtn != null)
		{
			objSkipBtn.SetActive(false);	
		}
		
		close();
		
		// Cleared last, after the panel has been closed.
		IsDoingAction = false;
	}
	
	private void KillAnimation()
	{
		transSubject.DOKill();
		sprClip.transform.DOKill();
		objLope.transform.DOKill();
		sprSubjectEffect_White.DOKill();
		transSubjectFrame.DOKill();
			
		texCharProfileImg.DOKill();
		sprEffectPromoRating.DOKill();
		lbName.DOKill();
		transPromoCharGrade.DOKill();
		lbPromoInfo.DOKill();
		
		wing.SetActive(false);
	}
	
	public void ActivePoromotion(bool _flagActive)
	{
		objSubject.SetActive(_flagActive);
	}
	
	public void OnChangePromotionPosition(Vector3 _vPos)
	{
		transSubject.localPosition = _vPos;
	}
	
	/// <summary>
	/// With flag true, the sub-label is shown with its text in parentheses. With flag false, its
	/// text is only emptied, and it stays as active as before.
	/// </summary>
	public void SetPromotionInfoLabel(string _sLabel, bool flag = false)
	{
		lbPromoInfo.text = _sLabel;
		
		if(flag)
		{
			lbPromoSubInfo.gameObject.SetActive(true);
			lbPromoSubInfo.text = string.Format("({0})", LocalizationControl.GetTextData(eTextPath_01.Lobby_RUI, eTextPath_02.Character, "Intimacy_Up"));
		}
		else
		{
			lbPromoSubInfo.text = string.Empty;
		}
	}
	
	public void OnChangePromotionFondSize(int _nSize)
	{
		lbPromoInfo.fontSize = _nSize;
	}
	
	/// <summary>
	/// Both labels are reset to white with the given alpha, so any earlier tint is replaced.
	/// </summary>
	public void OnChangePromotionLabelAlpha(float _fAlpha)
	{
		lbPromoInfo.color = new Color(1.0f, 1.0f, 1.0f, _fAlpha);
		lbPromoSubInfo.color = new Color(1.0f, 1.0f, 1.0f, _fAlpha);
	}
	
	public void SetActivePromotionRatingLightCover(bool _flagActive)
	{
		sprEffectPromoRating.gameObject.SetActive(_flagActive);
	}
	
	public void OnChangePromotionRatingPosition(float PosX)
	{
		sprEffectPromoRating.transform.localPosition = new Vector2(PosX, sprEffectPromoRating.transform.localPosition.y);
	}
	
	public void OnChangePromotionRatingImage(string _sImageName)
	{
		sprEffectPromoRating.spriteName = _sImageName;
	}
	
	public void SetNextGradeStar_Size(int w, int h)
	{
		sprNextGradeStar.SetDimensions(w, h);
	}
	
	public void ActivePromotionRating(bool _flagActive)
	{
		sprNextGradeStar.gameObject.SetActive(_flagActive);
	}
	
	public void ActiveSubjectEffect(bool _flagActive)
	{
		sprSubjectEffect_White.gameObject.SetActive(_flagActive);
	}
	
	public void OnChangeAlphaSubjectEffect(float _fAlpha)
	{
		sprSubjectEffect_White.color = new Color(1.0f, 1.0f, 1.0f, _fAlpha);
	}
	
	public void SetActiveSubjectBox(bool _flagActive)
	{	
		sprSubjectFrame.gameObject.SetActive(_flagActive);
	}
}
