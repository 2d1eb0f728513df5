/*
 * PlayUser: the player's account as the server sends it (number, nickname, assets, active character,
 * last free bear-point roulette, trait), and Potential, the trait whose name and description the
 * waiting-room tooltip shows.
 */
using System;

namespace BlackSurvival.Model
{
    public class PlayUser
    {
        public long userNum;
        public string nickname;
        public int bearPoint, gem, gold;
        public int activeCharacterNum;
        /// <summary>Server clock zone; DateTime.MinValue when never drawn.</summary>
        public DateTime lastFreeBpRouletteDtm;
        public Potential potential;
    }

    public class Potential
    {
        public string name;
        public string desc;

        public string GetName()
        {
            return LocalizationDB.Dynamic(this.name);
        }

        public string GetDesc()
        {
            return LocalizationDB.Dynamic(this.desc);
        }
    }
}
