/*
 * Runs the character stat pop-up and connects its three parts: traits text, weapon mastery and
 * grade stats. SetCharacterData stores the character, fills the text and mastery, then pushes the
 * grade tab that matches the given grade; OnGradeChange takes a grade from a tab and writes that
 * grade's stats. The stored character is cleared on close, so grade changes after closing only log
 * an error.
 */
using BlackSurvival.Model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterStatView : BigPopUpView
{
    private CharacterStatItem stat;
    private CharacterDescItem desc;
    private CharacterMasteryItem mastery;

    private CharacterClassData currentCharacterData;
    /// <summary>
    /// Filled once in Init, inactive tabs included, so every grade tab can be found later.
    /// </summary>
    private List<ArchTabButton> tabButtonList = new List<ArchTabButton>();

    protected void Awake()
    {
        this.Init();
    }

    protected override void OnOpen()
    {
    }

    protected override void OnClose()
    {
        this.currentCharacterData = null;
    }

    public void Init()
    {
        this.stat = this.transform.Bind<CharacterStatItem>("Stat");
        this.desc = this.transform.Bind<CharacterDescItem>("Desc");
        this.mastery = this.transform.Bind<CharacterMasteryItem>("Mastery");

        this.tabButtonList.AddRange(this.gameObject.GetComponentsInChildren<ArchTabButton>(true));
    }

    public override void RequestData(Action<bool> responsedCallback)
    {
        responsedCallback(true);
    }

    /// <summary>
    /// The field is set before the null check, so a null character also clears the data
    /// OnGradeChange relies on.
    /// </summary>
    public void SetCharacterData(CharacterClassData characterClassData, CharacterGrade characterGrade)
    {
        this.currentCharacterData = characterClassData;

        if (characterClassData == null)
        {
            ArchLogger.Error("[CharacterMasteryItem.SetCharacter] characterClassData is null");
            return;
        }

        this.desc.SetDesc(characterClassData);
        this.mastery.SetMasteryInfomations(characterClassData);

        // The tab is chosen by its ButtonProperty.optionNumber matching the grade's numeric value.
        ArchTabButton found = this.tabButtonList.Find((ArchTabButton x) => {
            ButtonProperty property = x.GetComponent<ButtonProperty>();
            return property.optionNumber == (int)characterGrade;
        });

        found.PushButton();
    }

    public void OnGradeChange(ButtonProperty buttonProperty)
    {
        if(this.currentCharacterData == null)
        {
            ArchLogger.Error("[CharacterMasteryItem.SetChangeGrade] currentCharacterData is null");
            return;
        }

        // A number that is no CharacterGrade value clears both stat columns instead of loading
        // stats.
        if (Enum.IsDefined(typeof(CharacterGrade), buttonProperty.optionNumber))
        {
            this.SetCharacterStat((this.currentCharacterData.GetSelectLevelAbilityData(buttonProperty.optionNumber)));
        }
        else
        {
            this.SetCharacterStat(null);
        }

    }

    /// <summary>
    /// Current values go to the low column and maximum values to the high column, in the same order
    /// as the row names in CharacterStatItem.
    /// </summary>
    private void SetCharacterStat(CharacterStat characterStat)
    {
        float[] lowStat = null;
        float[] highStat = null;

        if (characterStat != null)
        {
            lowStat = new float[] { characterStat.offence, characterStat.defence, characterStat.maxHealth, characterStat.maxStamina };
            highStat = new float[] { characterStat.MaxOffence, characterStat.MaxDefence, characterStat.MaxHeath, characterStat.MaxStamina };
        }

        this.stat.SetStatLables(lowStat, highStat);
    }
}
