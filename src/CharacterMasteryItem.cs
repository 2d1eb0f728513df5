/*
 * Fills the weapon mastery grid of the character screen. Each weapon type gets the base value from
 * the character's first ability entry, plus a bonus for the types listed as random mastery; the
 * list is sorted from highest to lowest total and written slot by slot into the grid's MasteryItem
 * children.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class CharacterMasteryItem : MonoBehaviour
{
    /// <summary>
    /// Per-weapon row: base value from the stat data, plus a bonus that is zero unless the weapon
    /// is one of the character's random mastery types.
    /// </summary>
    private class GradeInfo
    {
        public WeaponType weaponType;
        public float baseValue;
        public float additionalValue;
        public GradeInfo(WeaponType weaponType, float baseValue)
        {
            this.weaponType = weaponType;
            this.baseValue = baseValue;
            this.additionalValue = 0f;
        }
    }

    private List<MasteryItem> masteryItems;
    
    private void Awake()
    {
        this.Init();
    }

    /// <summary>
    /// Each child of MasteryGrid that MasteryItem.Create accepts becomes a slot in child order;
    /// other children are logged and skipped.
    /// </summary>
    public void Init()
    {
        this.masteryItems = new List<MasteryItem>();

        var bind = this.transform.Bind<Transform>("MasteryGrid");
        
        for (int i = 0; i < bind.childCount; i++)
        {
            MasteryItem masteryItem = MasteryItem.Create(bind.GetChild(i));
            if (masteryItem == null)
            {
                ArchLogger.Error("[CharacterMasteryItem.Init] '{0}' is not mastery item.", bind.GetChild(i).name);
            }
            else
            {
                this.masteryItems.Add(masteryItem);
            }
        }
    }

    public void SetMasteryInfomations(CharacterClass characterClass)
    {
        this.SetMasteryInfomations(GameDB.character.Find((int)characterClass));
    }

    public void SetMasteryInfomations(CharacterClassData characterClassData)
    {
        if (characterClassData == null)
        {
            ArchLogger.Error("[CharacterMasteryItem.SetMasteryInfomations] characterClassData is null.");
            return;
        }

        if (characterClassData.ability == null || characterClassData.ability.Count <= 0)
        {
            ArchLogger.Error("[CharacterMasteryItem.SetMasteryInfomations] characterClassData.ability is null or empty.");
            return;
        }

        // The first ability entry is the only source of the base and bonus values.
        CharacterStat bonusStat = characterClassData.ability[0];
        List<GradeInfo> gradeInfoArray = new List<GradeInfo>();

        gradeInfoArray.Add(new GradeInfo(WeaponType.PUNCH, bonusStat.punchFamiliarity));
        gradeInfoArray.Add(new GradeInfo(WeaponType.BLADE, bonusStat.bladeFamiliarity));
        gradeInfoArray.Add(new GradeInfo(WeaponType.BOW, bonusStat.bowFamiliarity));
        gradeInfoArray.Add(new GradeInfo(WeaponType.BLUNT, bonusStat.bluntFamiliarity));
        gradeInfoArray.Add(new GradeInfo(WeaponType.GUN, bonusStat.gunFamiliarity));
        gradeInfoArray.Add(new GradeInfo(WeaponType.STAB, bonusStat.stabFamiliarity));
        gradeInfoArray.Add(new GradeInfo(WeaponType.THROW, bonusStat.throwFamiliarity));
        
        // The bonus is assigned, not added, so a type listed twice still gets it only once.
        foreach (var randomType in characterClassData.randomMasteryType)
        {
            var typeInfo = gradeInfoArray.Find((GradeInfo x) => {return x.weaponType == randomType;});
            if (typeInfo != null)
            {
                typeInfo.additionalValue = bonusStat.additionalFamiliarity;
            }
        }

        // Sorts from highest to lowest total; e.g. blade 3 + bonus 1 = 4 comes before bow 3.5.
        // List.Sort is not stable, so equal totals may come out in any order.
        gradeInfoArray.Sort((GradeInfo x, GradeInfo y) =>
        {
            float lValue = x.baseValue + x.additionalValue;
            float rValue = y.baseValue + y.additionalValue;
            return rValue.CompareTo(lValue);
        });

        // When the grid has fewer than seven slots, the lowest-ranked types are left out.
        for (int index = 0; index < gradeInfoArray.Count; index++)
        {
            if (this.masteryItems.Count <= index)
            {
                break;
            }

            // A bonus counts as present only from 0.1 up, so tiny float values do not change the
            // tooltip.
            bool hasAdditionalGrade = Mathf.Abs(gradeInfoArray[index].additionalValue) >= 0.1f;

            this.masteryItems[index].SetMasteryTooltip(hasAdditionalGrade, characterClassData.characterNum);
            this.masteryItems[index].SetMasteryInfo(gradeInfoArray[index].weaponType, gradeInfoArray[index].baseValue, gradeInfoArray[index].additionalValue);
        }
    }
}
