/*
 * Character: one survivor of the player's roster as the server sends it (class number, grade,
 * purchase state, active skin, death cooldown), plus the enums that describe characters.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum CharacterGrade { ONE_STAR = 1, TWO_STAR, THREE_STAR, FOUR_STAR, FIVE_STAR }
    public enum CharacterClass { NONE, BRAWLER, KNIGHT, ARCHER, GUNNER, ASSASSIN }
    /// <summary>Ordered: everything above ETERNAL counts as owned for ever.</summary>
    public enum CharacterPurchaseType { NONE, TRIAL, ETERNAL, EVENT }
    public enum CharacterStatus { NORMAL, DEAD }
    public enum WeaponType { NONE, PUNCH, BLUNT, BLADE, STAB, THROW, GUN, BOW }

    public class Character
    {
        public int characterNum;
        public int characterClass;
        public CharacterGrade characterGrade;
        public CharacterPurchaseType characterPurchaseType;
        public CharacterStatus characterStatus;
        public int activeCharacterSkinType;
        public int rankPlayCount;
        /// <summary>Seconds until a dead character can play again.</summary>
        public int toNormalRemainSeconds;

        public CharacterClassData CharData
        {
            get { return GameDB.character.Find(this.characterClass); }
        }

        public Texture2D FullTexture
        {
            get { return GameDB.character.GetSkinTexture(this.activeCharacterSkinType); }
        }
    }
}
