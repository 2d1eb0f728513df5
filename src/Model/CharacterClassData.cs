/*
 * CharacterClassData: one row of the character table (GameDB.character): name, play guide, wiki link,
 * the stats per grade (ability[0] is grade ONE_STAR), the weapon types that may get the extra
 * mastery bonus, and the character's skins with their lobby card crop. CharacterStat is one grade's stats.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class CharacterClassData
{
    public int characterNum;
    public string Name;
    public string[] Guide_play;
    public string GuideLink;
    public List<CharacterStat> ability;
    public List<WeaponType> randomMasteryType;
    public List<SkinData> skins;

    public class SkinData
    {
        public int skinType;
        /// <summary>x, y, width, height of the lobby card crop (uv units).</summary>
        public float[] itemRect;
    }

    /// <summary>Stats of a grade (1 = ONE_STAR), null for a grade the table has no row for.</summary>
    public CharacterStat GetSelectLevelAbilityData(int grade)
    {
        return grade >= 1 && grade <= this.ability.Count ? this.ability[grade - 1] : null;
    }

    /// <summary>The weapon types with the highest base familiarity, with that familiarity.</summary>
    public Dictionary<WeaponType, float> FindMainFamiliarities()
    {
        Dictionary<WeaponType, float> all = this.ability[0].Familiarities();
        float max = 0;
        foreach (float v in all.Values)
        {
            max = Mathf.Max(max, v);
        }
        Dictionary<WeaponType, float> main = new Dictionary<WeaponType, float>();
        foreach (KeyValuePair<WeaponType, float> kv in all)
        {
            if (max > 0 && kv.Value == max)
            {
                main.Add(kv.Key, kv.Value);
            }
        }
        return main;
    }
}

namespace BlackSurvival.Model
{
    public class CharacterStat
    {
        public float offence, defence, maxHealth, maxStamina;
        public float MaxOffence, MaxDefence, MaxHeath, MaxStamina;
        public float punchFamiliarity, bladeFamiliarity, bowFamiliarity, bluntFamiliarity, gunFamiliarity, stabFamiliarity, throwFamiliarity;
        /// <summary>Extra familiarity for each of the class's random mastery types.</summary>
        public float additionalFamiliarity;

        public Dictionary<WeaponType, float> Familiarities()
        {
            return new Dictionary<WeaponType, float>
            {
                { WeaponType.PUNCH, punchFamiliarity }, { WeaponType.BLUNT, bluntFamiliarity }, { WeaponType.BLADE, bladeFamiliarity },
                { WeaponType.STAB, stabFamiliarity }, { WeaponType.THROW, throwFamiliarity }, { WeaponType.GUN, gunFamiliarity }, { WeaponType.BOW, bowFamiliarity }
            };
        }
    }
}
