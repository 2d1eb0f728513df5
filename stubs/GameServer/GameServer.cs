// Stand-in for the game's backend server, run in-process. It keeps one user's state and answers each
// request (HttpRequest.Send calls Handle) from the request and that state; errors are thrown as
// ServerException and reach the client as RequestDelegateError.
// Host/test side:
//   GameServer.Reset()          reloads the state from the seed file GameServer.json (embedded resource)
//                               and drops undelivered answers; runs once on first use.
//   GameServer.Reset(json)      the same from a seed text of that shape (sections may be left out).
//   GameServer.user/quests/...  the live state, readable and settable by tests; random draws use
//                               GameServer.random (tests may replace it with a seeded Random).
//   Store.Paid                  (Store.cs) switches the billing stand-in to "paid"; it starts unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using BlackSurvival.Model;
using Neptune.Http;

public static class GameServer
{
    public static int TimeZoneOffsetHour;
    public static PlayUser user;
    public static List<Character> characters;
    public static List<QuestProgress> quests;
    public static List<InvenGoods> inven;
    public static List<Promotion> promotions;
    public static List<NewProduct> newProducts;
    public static List<int> live2DSkins;
    public static List<Goods> waitingBonus;
    /// <summary>Notices with the language they are shown in.</summary>
    public static List<(string language, Notice notice)> notices;
    public static List<string> registrationKeys, receipts;
    public static Random random = new Random();
    /// <summary>Wall-clock time up to which the dead characters' remaining seconds are counted down.</summary>
    private static DateTime countedAt;

    /// <summary>Answer of "/esoul/registration/issue": a key for the web page the notice links to.</summary>
    public class RegistrationKey
    {
        public string key;
    }

    static GameServer()
    {
        Reset();
    }

    public static void Reset(string seed = null)
    {
        if (seed == null)
        {
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GameServer.json"))
            using (StreamReader r = new StreamReader(s))
                seed = r.ReadToEnd();
        }
        JsonElement root = JsonDocument.Parse(seed).RootElement;
        T Read<T>(string name) where T : new()
        {
            JsonElement e;
            return root.TryGetProperty(name, out e) ? e.Deserialize<T>(HttpRequest.Json) : new T();
        }
        TimeZoneOffsetHour = Read<int>("timeZoneOffsetHour");
        user = Read<PlayUser>("user");
        characters = Read<List<Character>>("characters");
        quests = Read<List<QuestProgress>>("quests");
        inven = Read<List<InvenGoods>>("inven");
        promotions = Read<List<Promotion>>("promotions");
        newProducts = Read<List<NewProduct>>("newProducts");
        live2DSkins = Read<List<int>>("live2DSkins");
        waitingBonus = Read<List<Goods>>("waitingBonus");
        notices = Read<List<JsonElement>>("notices").Select(n => (n.GetProperty("language").GetString(), n.Deserialize<Notice>(HttpRequest.Json))).ToList();
        registrationKeys = new List<string>();
        receipts = new List<string>();
        countedAt = DateTime.UtcNow;
        Transport.Clear();
    }

    /// <summary>Called by the store stand-in when a payment is made.</summary>
    public static string IssueReceipt(string productId)
    {
        string receipt = productId + ":" + Guid.NewGuid().ToString("N");
        receipts.Add(receipt);
        return receipt;
    }

    public static object Handle(HttpRequest req)
    {
        switch (req.Path)
        {
            case "/user/freeBpRoulette": return FreeBpRoulette();
            case "/user/rankWaitingRoom": return RankWaitingRoom(Convert.ToInt64(req.Get<object>("userNum")), req.Get<int>("bonusCount"));
            case "/character/characters": return Characters();
            case "/quest/list": return QuestList();
            case "/quest/gemEvent": return new QuestApi.ListResult { progressList = quests.FindAll(x => x.renewalType == QuestRenewalType.GEM_EVENT) };
            case "/quest/clear": return QuestClear(req.Get<int>("questId"));
            case "/quest/clearAll": return QuestClearAll(req.Get<QuestRenewalType>("renewalType"));
            case "/notice":
                string type = req.Get<string>("type"), language = req.Get<string>("language");
                return new NoticeApi.NoticeResult { notices = notices.Where(n => n.notice.type.ToString() == type && n.language == language).Select(n => n.notice).ToList() };
            case "/product/list":
                return new ProductApi.ProductsResult { promotions = promotions, newProducts = newProducts, live2DSkins = live2DSkins,
                    ownCharacters = characters.FindAll(x => x.characterPurchaseType != CharacterPurchaseType.NONE && x.characterPurchaseType != CharacterPurchaseType.TRIAL) };
            case "/product/purchase": return Purchase(req.Get<string>("productId"), req.Get<string>("receipt"));
            case "/esoul/registration/issue":
                registrationKeys.Add(user.userNum + "-" + Guid.NewGuid().ToString("N").Substring(0, 12));
                return new RegistrationKey { key = registrationKeys[registrationKeys.Count - 1] };
        }
        throw new ServerException(ErrorType.NOT_FOUND, "no api " + req.Path);
    }

    private static UserApi.FreeBpRouletteResult FreeBpRoulette()
    {
        DateTime now = DateTime.UtcNow;
        if (user.lastFreeBpRouletteDtm != DateTime.MinValue && user.lastFreeBpRouletteDtm.AddHours(TimeZoneOffsetHour + GameDB.constants.FREE_BP_ROULETTE_HOURS) > now)
        {
            throw new ServerException(ErrorType.FREE_ROULETTE_COOLDOWN, "free roulette is cooling down");
        }
        ProvideResult provide = Draw(GameDB.product.FindRoulett(RouletteType.BEARPOINT_ROULETTE.ToString(), 1));
        user.lastFreeBpRouletteDtm = now.AddHours(-TimeZoneOffsetHour);
        return new UserApi.FreeBpRouletteResult { lastFreeBpRouletteDtm = user.lastFreeBpRouletteDtm, ProvideResult = provide };
    }

    private static UserApi.RankWaitingRoomResult RankWaitingRoom(long userNum, int bonusCount)
    {
        if (userNum != user.userNum || bonusCount < 0 || waitingBonus.Count == 0)
        {
            throw new ServerException(ErrorType.INVALID_PARAMETER, "no waiting bonus for " + userNum + "/" + bonusCount);
        }
        Goods goods = waitingBonus[Math.Min(bonusCount, waitingBonus.Count - 1)];
        Give(goods);
        return new UserApi.RankWaitingRoomResult { goods = goods, user = user };
    }

    /// <summary>A dead character's remaining seconds run down on the wall clock; at zero it is alive again.</summary>
    private static CharacterApi.CharactersResult Characters()
    {
        int passed = (int)(DateTime.UtcNow - countedAt).TotalSeconds;
        countedAt = countedAt.AddSeconds(passed);
        foreach (Character c in characters.FindAll(x => x.characterStatus == CharacterStatus.DEAD))
        {
            c.toNormalRemainSeconds = Math.Max(0, c.toNormalRemainSeconds - passed);
            if (c.toNormalRemainSeconds == 0)
                c.characterStatus = CharacterStatus.NORMAL;
        }
        return new CharacterApi.CharactersResult { characters = characters };
    }

    /// <summary>Cleared quests left unrewarded past their expiry are paid out now; rewardBearpoint counts their bear points.</summary>
    private static QuestApi.ListResult QuestList()
    {
        int paid = 0;
        foreach (QuestProgress q in quests.FindAll(x => x.cleared && !x.rewarded && x.isExpired()))
        {
            paid += PayOut(q);
        }
        return new QuestApi.ListResult { progressList = quests, rewardBearpoint = paid };
    }

    private static QuestApi.ClearResult QuestClear(int questId)
    {
        QuestProgress q = quests.Find(x => x.questId == questId);
        if (q == null || !q.cleared || q.isExpired())
        {
            throw new ServerException(q == null ? ErrorType.NOT_FOUND : ErrorType.QUEST_NOT_CLEARED, "quest " + questId + " cannot be claimed");
        }
        if (q.rewarded)
        {
            throw new ServerException(ErrorType.QUEST_ALREADY_REWARDED, "quest " + questId + " already rewarded");
        }
        q.rewarded = true;
        Goods reward = Reward(q);
        Give(reward);
        return new QuestApi.ClearResult { reward = reward, progress = q };
    }

    private static QuestApi.ListResult QuestClearAll(QuestRenewalType renewalType)
    {
        List<QuestProgress> claimed = quests.FindAll(x => x.renewalType == renewalType && x.cleared && !x.rewarded && !x.isExpired());
        int paid = 0;
        foreach (QuestProgress q in claimed)
        {
            paid += PayOut(q);
        }
        return new QuestApi.ListResult { progressList = claimed, rewardBearpoint = paid };
    }

    /// <summary>Marks the quest rewarded and gives its reward as its own goods; answers the bear points in it.</summary>
    private static int PayOut(QuestProgress q)
    {
        q.rewarded = true;
        Goods reward = Reward(q);
        Give(reward);
        return reward.goodsType == GoodsType.ASSET && reward.subType == AssetType.BEARPOINT.ToString() ? reward.amount : 0;
    }

    private static Goods Reward(QuestProgress q)
    {
        return GameDB.quest.Find(q.questId).reward;
    }

    private static ProductApi.PurchaseResult Purchase(string productId, string receipt)
    {
        Product product = GameDB.product.Find(productId);
        if (product == null)
        {
            throw new ServerException(ErrorType.NOT_FOUND, "no product " + productId);
        }
        if (product.purchaseMethod == PurchaseMethod.BILLING)
        {
            if (receipt == null || !receipt.StartsWith(productId + ":") || !receipts.Remove(receipt))
            {
                throw new ServerException(ErrorType.NOT_PAID, "product " + productId + " is not paid");
            }
        }
        else
        {
            AssetType asset = (AssetType)Enum.Parse(typeof(AssetType), product.purchaseMethod.ToString());
            if (Asset(asset) < product.price)
            {
                throw new ServerException(ErrorType.NOT_ENOUGH_ASSET, "not enough " + asset);
            }
            AddAsset(asset, -product.price);
        }
        ProvideResult provide = product.rouletteGoods != null ? Draw(product) : new ProvideResult { results = new List<ProvideResult> { new ProvideResult { invenGoods = Give(product.goods) } } };
        return new ProductApi.PurchaseResult { provideResult = provide, user = user };
    }

    /// <summary>count draws, each a random pick from the product's reward pool, weighted.</summary>
    private static ProvideResult Draw(Product product)
    {
        ProvideResult all = new ProvideResult { results = new List<ProvideResult>() };
        for (int i = 0; i < product.count; i++)
        {
            int pick = random.Next(product.rouletteGoods.Sum(x => x.weight));
            RouletteGoods g = product.rouletteGoods.First(x => (pick -= x.weight) < 0);
            all.results.Add(new ProvideResult { rouletteGoods = g.goods, invenGoods = Give(g.goods) });
        }
        return all;
    }

    /// <summary>Assets go to the user, characters become owned, anything else to the inventory (returned).</summary>
    private static InvenGoods Give(Goods goods)
    {
        if (goods.goodsType == GoodsType.ASSET)
        {
            AddAsset((AssetType)Enum.Parse(typeof(AssetType), goods.subType), goods.amount);
            return null;
        }
        if (goods.goodsType == GoodsType.CHARACTER)
        {
            characters.Find(x => (int)x.characterClass == goods.GetIntSubType()).characterPurchaseType = CharacterPurchaseType.ETERNAL;
            return null;
        }
        InvenGoods have = inven.Find(x => x.goodsType == goods.goodsType && x.subType == goods.subType);
        if (have == null)
        {
            inven.Add(have = new InvenGoods { goodsType = goods.goodsType, subType = goods.subType });
        }
        have.amount += goods.amount;
        return have;
    }

    private static int Asset(AssetType asset)
    {
        return asset == AssetType.BEARPOINT ? user.bearPoint : asset == AssetType.GEM ? user.gem : user.gold;
    }

    private static void AddAsset(AssetType asset, int amount)
    {
        if (asset == AssetType.BEARPOINT) user.bearPoint += amount;
        else if (asset == AssetType.GEM) user.gem += amount;
        else user.gold += amount;
    }
}
