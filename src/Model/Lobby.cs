/*
 * Lobby: the lobby's client-side state, reached through Lobby.inst: user (the account and its
 * active character), lobby (attendance records, bear points paid on login, promotion notices, the
 * character shown in the room) and inven (the inventory, updated from server answers).
 */
using System.Collections.Generic;
using BlackSurvival.Model;

public class Lobby : Singleton<Lobby>
{
    public LobbyUser user = new LobbyUser();
    public LobbyState lobby = new LobbyState();
    public LobbyInven inven = new LobbyInven();

    public class LobbyUser
    {
        public PlayUser PlayUser = new PlayUser();

        /// <summary>Takes the server's copy of the account.</summary>
        public void Update(PlayUser playUser)
        {
            this.PlayUser = playUser;
        }

        public int GetActiveCharacterNum()
        {
            return this.PlayUser.activeCharacterNum;
        }
    }

    public class LobbyState
    {
        public List<AttendanceEventRecord> AttendanceEventRecords;
        /// <summary>Bear points the server paid on login (expired quest rewards), shown once then zeroed.</summary>
        public int lastRewardBP;
        public List<Notice> PromotionNotice;
        public Character EnterCharacter;

        public void UpdateEnterCharacter(Character character)
        {
            this.EnterCharacter = character;
        }
    }

    public class LobbyInven
    {
        public List<InvenGoods> goods = new List<InvenGoods>();

        /// <summary>Replaces the entry of the same goods (an amount of 0 or less removes it).</summary>
        public void Update(InvenGoods invenGoods)
        {
            this.goods.RemoveAll(x => x.goodsType == invenGoods.goodsType && x.subType == invenGoods.subType);
            if (invenGoods.amount > 0)
            {
                this.goods.Add(invenGoods);
            }
        }
    }
}
