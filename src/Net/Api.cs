/*
 * The lobby's server calls: ApiConstants builds the server address, the *Api classes build one
 * request each (path + parameters) and name the shape of its answer, and RequestDelegate sends a
 * request and hands the callback either an error or the typed answer.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using Neptune.Http;
using Sw.Lobby.Localization;

public static class ApiConstants
{
    /// <summary>This machine; the game server answers in-process.</summary>
    public const string Host = "http://localhost";

    public static string Url(string path)
    {
        return Host + path;
    }

    /// <summary>Hours to add to a server time to get UTC (the server's clock zone).</summary>
    public static int GetTimeZoneOffsetHour()
    {
        // QuestProgress.getExpireDtmInUTC adds this value to a server time; with an offset of -9,
        // a server expiry of 09:00 becomes 00:00 UTC.
        return GameServer.TimeZoneOffsetHour;
    }
}

/// <summary>
/// The typed overloads all go through Send and then Answer. The two-argument forms always log
/// failures, while the form taking logError lets a caller keep an expected failure out of the log.
/// </summary>
public static class RequestDelegate
{
    public static void request<T>(HttpRequest<T> req, Action<RequestDelegateError, T> callback)
    {
        Send<T>(req, true, callback);
    }

    /// <summary>
    /// This overload takes an untyped HttpRequest, so the caller picks the answer type T at the
    /// call site instead of the request carrying it.
    /// </summary>
    public static void request<T>(HttpRequest req, Action<RequestDelegateError, T> callback)
    {
        Send<T>(req, true, callback);
    }

    public static void request<T>(HttpRequest<T> req, bool logError, Action<RequestDelegateError, T> callback)
    {
        Send<T>(req, logError, callback);
    }

    /// <summary>The answer's own shape, read through dynamic by the caller.</summary>
    public static void request(HttpRequest req, Action<RequestDelegateError, dynamic> callback)
    {
        // Passing null as the answer type hands the callback the answer in whatever form the
        // request returns, and errors are always logged.
        req.Send(null, (err, res) => Answer(req, true, err, res, callback));
    }

    private static void Send<T>(HttpRequest req, bool logError, Action<RequestDelegateError, T> callback)
    {
        // A null answer becomes default(T) instead of being cast, so a reference-typed callback
        // receives null rather than an exception.
        req.Send(typeof(T), (err, res) => Answer(req, logError, err, res == null ? default(T) : (T)res, callback));
    }

    /// <summary>
    /// The callback runs in every case, even after an error, with both the error and whatever
    /// answer arrived, so callers must check err before reading res.
    /// </summary>
    private static void Answer<T>(HttpRequest req, bool logError, RequestDelegateError err, T res, Action<RequestDelegateError, T> callback)
    {
        if (err != null && logError)
        {
            ArchLogger.Warning(string.Format("[RequestDelegate] {0} failed: {1} {2}", req.url, err.errorType, err.message));
        }
        callback(err, res);
    }
}

public static class UserApi
{
    public class FreeBpRouletteResult
    {
        public DateTime lastFreeBpRouletteDtm;
        public ProvideResult ProvideResult;
    }

    public class RankWaitingRoomResult
    {
        public Goods goods;
        public PlayUser user;
    }

    public static HttpRequest<FreeBpRouletteResult> freeBpRoulette()
    {
        return HttpRequestFactory.Post<FreeBpRouletteResult>(ApiConstants.Url("/user/freeBpRoulette"));
    }

    public static HttpRequest<RankWaitingRoomResult> rankWaitingRoom(long userNum, int bonusCount)
    {
        return HttpRequestFactory.Post<RankWaitingRoomResult>(ApiConstants.Url("/user/rankWaitingRoom")).Param("userNum", userNum).Param("bonusCount", bonusCount);
    }
}

public static class CharacterApi
{
    public class CharactersResult
    {
        public List<Character> characters;
    }

    public static HttpRequest<CharactersResult> characters()
    {
        return HttpRequestFactory.Get<CharactersResult>(ApiConstants.Url("/character/characters"));
    }
}

public static class QuestApi
{
    public class ListResult
    {
        public List<QuestProgress> progressList;
        public int rewardBearpoint;
    }

    public class ClearResult
    {
        public Goods reward;
        public QuestProgress progress;
    }

    public static HttpRequest<ListResult> ListAll()
    {
        return HttpRequestFactory.Get<ListResult>(ApiConstants.Url("/quest/list"));
    }

    public static HttpRequest<ListResult> GemEventList()
    {
        return HttpRequestFactory.Get<ListResult>(ApiConstants.Url("/quest/gemEvent"));
    }

    public static HttpRequest<ClearResult> Clear(QuestProgress progress)
    {
        // Only the quest id is sent; the count and flags in progress stay on the client.
        return HttpRequestFactory.Post<ClearResult>(ApiConstants.Url("/quest/clear")).Param("questId", progress.questId);
    }

    public static HttpRequest<ListResult> ClearAll(QuestRenewalType renewalType)
    {
        // The answer has the same ListResult shape as ListAll and GemEventList.
        return HttpRequestFactory.Post<ListResult>(ApiConstants.Url("/quest/clearAll")).Param("renewalType", renewalType);
    }
}

public static class NoticeApi
{
    public class NoticeResult
    {
        public List<Notice> notices;
    }

    public static HttpRequest<NoticeResult> notice(NoticeType type, SupportLanguage language)
    {
        // The enums are sent by their names, so NoticeType.PROMOTION goes out as "PROMOTION".
        return HttpRequestFactory.Get<NoticeResult>(ApiConstants.Url("/notice")).Param("type", type.ToString()).Param("language", language.ToString());
    }
}

public static class ProductApi
{
    public class PurchaseResult
    {
        public ProvideResult provideResult;
        public PlayUser user;
    }

    public class ProductsResult
    {
        public List<Promotion> promotions;
        public List<NewProduct> newProducts;
        /// <summary>
        /// Lobby_Product_Manager stores this list as it arrives and hands it out through
        /// GetOwnCharacters.
        /// </summary>
        public List<Character> ownCharacters;
        /// <summary>
        /// These are skin type numbers; Lobby_Product_Manager.IsActiveLive2D checks a skin against
        /// this list.
        /// </summary>
        public List<int> live2DSkins;
    }

    public static HttpRequest<ProductsResult> products()
    {
        return HttpRequestFactory.Get<ProductsResult>(ApiConstants.Url("/product/list"));
    }

    /// <summary>receipt: the store's payment proof for real-money products, null otherwise.</summary>
    public static HttpRequest<PurchaseResult> purchase(string productId, string receipt)
    {
        // One endpoint serves both kinds of purchase; Lobby_Product_Manager passes a null receipt
        // for products paid with an in-game asset.
        return HttpRequestFactory.Post<PurchaseResult>(ApiConstants.Url("/product/purchase")).Param("productId", productId).Param("receipt", receipt);
    }
}
