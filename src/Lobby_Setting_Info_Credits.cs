/*
 * Credits panel that cycles through eleven pages, every five seconds or on arrow clicks.
 * creditsNumb holds the current page, and each change goes through RatateNextCredits. That method
 * fades in the page's cut-scene picture, sets the title and name labels, and restarts the
 * repeating timer if it is not running. Pictures alternate between two texture slots by page
 * parity, so one can fade out while the other fades in. Pages 10 and 11 show no picture. Enabling
 * the panel loads a field background and starts the rotation; disabling it unloads that
 * background.
 */
using UnityEngine;
using System;
using BlackSurvival;
using BlackSurvival.Model;

public class Lobby_Setting_Info_Credits : Lobby_Panel<Lobby_Setting_Info_Credits>
{
    UITexture texCreditsBg_Lab;
    GameObject objNoneHaveCutScene;
    UITexture texCreditsCutScene_1;
    UITexture texCreditsCutScene_2;
    UILabel lbCreditsTitle;
    UILabel lbCreditsMemberNames_1;
    UILabel lbCreditsMemberNames_2;

    /// <summary>
    /// Current page, from 1 to 11. It is 0 only between StartRotateCrediits and the first timer
    /// tick.
    /// </summary>
    byte creditsNumb;

    const byte MAX_CREDITS_COUNT = 11;
    const float INTERVAL_CREDITS_ROTATE = 5f;

    protected override void _Awake()
    {
        SetOption(Options.Closable);

        objNoneHaveCutScene = transform.Find("Obj_YN_Setting_Info_Credits_NoneHave_CutScene").gameObject;
        texCreditsBg_Lab = transform.Find("Texture_Setting_Info_Credits_Lab_Bg").GetComponent<UITexture>();
        texCreditsCutScene_1 = transform.Find("Texture_Setting_Info_Credits_CutScene_1").GetComponent<UITexture>();
        texCreditsCutScene_2 = transform.Find("Texture_Setting_Info_Credits_CutScene_2").GetComponent<UITexture>();
        lbCreditsTitle = transform.Find("Label_Setting_Info_Credits_Title").GetComponent<UILabel>();
        lbCreditsMemberNames_1 = transform.Find("Label_Setting_Info_Credits_Member_1").GetComponent<UILabel>();
        lbCreditsMemberNames_2 = transform.Find("Label_Setting_Info_Credits_Member_2").GetComponent<UILabel>();
    }

    private void OnEnable()
    {
        // The background comes from the field type entry with id 11, and OnDisable unloads it
        // again.
        FieldTypeData field = GameDB.fieldType.Find(11);
        texCreditsBg_Lab.mainTexture = field.Background;
        StartRotateCrediits();
    }

    private void OnDisable()
    {
        ArchLogger.Debug("[OnDisable]" + texCreditsBg_Lab.mainTexture.name);
        // Frees the texture set in OnEnable, so each enable loads it afresh.
        Resources.UnloadAsset(texCreditsBg_Lab.mainTexture);
    }

    /// <summary>
    /// Initalize Credits Action
    /// </summary>
    public void StartRotateCrediits()
    {
        creditsNumb = 0;
        // A delay of 0 makes the first tick come at once, moving creditsNumb from 0 to page 1.
        // After that a tick comes every 5 seconds.
        InvokeRepeating("AutoSetNextCreditNumbAndChange", 0f, INTERVAL_CREDITS_ROTATE);
    }

    public void AutoSetNextCreditNumbAndChange()
    {
        creditsNumb++;

        // Wraps page 11 round to page 1.
        if (creditsNumb > MAX_CREDITS_COUNT)
        {
            creditsNumb = 1;
        }

        RatateNextCredits();
    }

    public void RatateNextCredits()
    {
        SetTexture_CreditsCutScene();
        SetName_Creator_Member();

        // NextCredit cancels the timer, so after a manual step it is restarted here with a full
        // 5-second delay. On timer ticks it is already running and is left alone.
        if (!IsInvoking("AutoSetNextCreditNumbAndChange"))
        {
            InvokeRepeating("AutoSetNextCreditNumbAndChange", INTERVAL_CREDITS_ROTATE, INTERVAL_CREDITS_ROTATE);
        }
    }


    public void SetTexture_CreditsCutScene()
    {
        bool isClearTask = IsClearTask();

        // The localized table gives each page a cut-scene texture number; 0 leaves the slot's
        // current texture in place. Convert.ToByte throws if the text is not a whole number from 0
        // to 255.
        byte textureNumb = Convert.ToByte(LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.CutSceneNumb, creditsNumb.ToString()));

        // Pages 10 and 11 fade both cut-scene slots to transparent.
        switch (creditsNumb)
        {
            case 10:
            case 11:
                EffectControl.Play_Alpha(objNoneHaveCutScene, 1f, 0f, UITweener.Style.Once);
                TweenAlpha.Begin(texCreditsCutScene_1.gameObject, 1f, 0f, 0f);
                TweenAlpha.Begin(texCreditsCutScene_2.gameObject, 1f, 0f, 0f);

                break;
            default:
                // Even pages use slot 2 and odd pages use slot 1, and the other slot fades out.
                // For example, going from page 3 to page 4 loads slot 2 at alpha 0, fades it in
                // and fades slot 1 away.
                if (creditsNumb % 2 == 0) //짝수면
                {
                    if (isClearTask == true)
                    {
                        if (textureNumb != 0)
                        {
                            texCreditsCutScene_2.mainTexture = ModelEncoder.GetCutSceneTexture(textureNumb);
                            texCreditsCutScene_2.alpha = 0f;
                        }
                        EffectControl.Play_Alpha(objNoneHaveCutScene, 1f, 0f, UITweener.Style.Once);
                        TweenAlpha.Begin(texCreditsCutScene_2.gameObject, 1f, 1f, 0f);
                    }
                    else
                    {
                        EffectControl.Play_Alpha(objNoneHaveCutScene, 1f, 1f, UITweener.Style.Once);
                    }

                    TweenAlpha.Begin(texCreditsCutScene_1.gameObject, 1f, 0f, 0f);
                }
                else //홀수면
                {
                    if (isClearTask == true)
                    {
                        if (textureNumb != 0)
                        {
                            texCreditsCutScene_1.mainTexture = ModelEncoder.GetCutSceneTexture(textureNumb);
                            texCreditsCutScene_1.alpha = 0f;
                        }

                        EffectControl.Play_Alpha(objNoneHaveCutScene, 1f, 0f, UITweener.Style.Once);
                        TweenAlpha.Begin(texCreditsCutScene_1.gameObject, 1f, 1f, 0f);
                    }
                    else
                    {
                        EffectControl.Play_Alpha(objNoneHaveCutScene, 1f, 1f, UITweener.Style.Once);
                    }
                    TweenAlpha.Begin(texCreditsCutScene_2.gameObject, 1f, 0f, 0f);
                }
                break;
        }
    }

    /// <summary>
    /// Credits에 이름 설정.
    /// </summary>
    public void SetName_Creator_Member()
    {
        // Pages 10 and 11 use a centered layout with a top pivot. Page 10 splits its names at '_'
        // into two columns, so that text needs at least one '_' or indexing [1] throws.
        switch (creditsNumb)
        {
            case 10:
                SetLabelPivot(UILabel.Pivot.Top);
                SetLabelSpacingY(34);

                lbCreditsMemberNames_2.gameObject.SetActive(true);
                lbCreditsTitle.transform.localPosition = new Vector2(0, 280f);
                lbCreditsMemberNames_1.transform.localPosition = new Vector2(-290f, 158f);
                lbCreditsMemberNames_2.transform.localPosition = new Vector2(228f, 158f);

                lbCreditsTitle.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Title, creditsNumb.ToString());
                lbCreditsMemberNames_1.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Member_Name, creditsNumb.ToString()).Split('_')[0];
                lbCreditsMemberNames_2.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Member_Name, creditsNumb.ToString()).Split('_')[1];
                break;
            case 11:
                SetLabelPivot(UILabel.Pivot.Top);
                SetLabelSpacingY(34);

                lbCreditsMemberNames_2.gameObject.SetActive(false);
                lbCreditsTitle.transform.localPosition = new Vector2(0, 280f);
                lbCreditsMemberNames_1.transform.localPosition = new Vector2(0, 100f);

                lbCreditsTitle.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Title, creditsNumb.ToString());
                lbCreditsMemberNames_1.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Member_Name, creditsNumb.ToString());
                break;
            default:
                // Every other page uses a top-left pivot, places the title and a single names
                // column side by side at y -175, and hides the second column.
                SetLabelPivot(UILabel.Pivot.TopLeft);
                SetLabelSpacingY(20);

                lbCreditsMemberNames_2.gameObject.SetActive(false);
                lbCreditsTitle.transform.localPosition = new Vector2(-444f, -175f);
                lbCreditsMemberNames_1.transform.localPosition = new Vector2(162.41f, -175f);


                lbCreditsTitle.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Title, creditsNumb.ToString());
                lbCreditsMemberNames_1.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Member_Name, creditsNumb.ToString());
                break;
        }
    }

    void SetLabelPivot(UILabel.Pivot _pivot)
    {
        lbCreditsMemberNames_1.pivot = _pivot;
        lbCreditsMemberNames_2.pivot = _pivot;
        lbCreditsTitle.pivot = _pivot;
    }

    void SetLabelSpacingY(int _spacingY)
    {
        lbCreditsTitle.spacingY = _spacingY;
        lbCreditsMemberNames_1.spacingY = _spacingY;
        lbCreditsMemberNames_2.spacingY = _spacingY;
    }

    public bool IsClearTask()
    {
        return true;
    }

    /// <summary>
    /// Credits manually set next number.
    /// </summary>
    public void OnClickLeft()
    {
        NextCredit(true);
    }

    public void OnClickRight()
    {
        NextCredit(false);
    }

    private void NextCredit(bool isArrowLeft)
    {
        // Stopping the timer first lets RatateNextCredits restart it with a full 5-second wait, so
        // the chosen page stays up that long.
        CancelInvoke("AutoSetNextCreditNumbAndChange");

        if (isArrowLeft)
        {
            // Stepping left from page 1 wraps round to page 11; stepping right from 11 wraps to 1.
            creditsNumb--;    

            if (creditsNumb == 0)
            {
                creditsNumb = MAX_CREDITS_COUNT;
            }
        }
        else
        {
            creditsNumb++;

            if (creditsNumb > MAX_CREDITS_COUNT)
            {
                creditsNumb = 1;
            }
        }

        RatateNextCredits();
    }
    /// <summary>
    /// 크레딧에서 돌아가기.
    /// </summary>
    public void OnClickClose()
    {
        close();           
    }
}
