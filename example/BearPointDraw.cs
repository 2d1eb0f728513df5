/*
 * The bear-point card draw.
 */
using System;
using System.Linq;
using BlackSurvival.Model;
using UnityEngine;

public static partial class Program
{
    /// The big popup with the card view as its scene holds it: the big card's Rot clip, the small cards' Unfold,
    /// each small card's Ready and Finish clips with the animation events that call back into the view.
    public static BearPointCardView BuildBearPoint(GameObject root)
    {
        // The lobby manager and the product manager share the Lobby node, and the manager's
        // loading field points at the Lobby/Loading node under it.
        Add<LobbyUIManager>(root, "Lobby").loading = Host.Node(root, "Lobby/Loading");
        Add<Lobby_Product_Manager>(root, "Lobby");
        Add<UIPanel>(root, "BigPopup");
        Add<BigPopupControl>(root, "BigPopup").closeButton = Host.Node(root, "BigPopup/Close");
        // The view node is built inactive, and the harness prints nothing from it until after
        // ShowBigPopup.
        GameObject v = Host.Node(root, "BigPopup/BearPoint");
        v.SetActive(false);
        Add<BoxCollider2D>(v, "");
        Sprite<UISprite>(v, "Main/Cards/Silver_Card", "SilverCard");
        Animator big = Add<Animator>(v, "Main/Cards");
        // The Rot clip lasts 1 s and raises Ready at its start and Next at its end. The 2.2 s
        // waits after each draw are longer than this clip and the 1 s Unfold below added together.
        big.AddClip("Rot", 1f, (0f, "Ready"), (1f, "Next"));
        Add<UIPanel>(v, "Rollet");
        Animator rollet = Add<Animator>(v, "Rollet");
        rollet.AddClip("Ready", 0f);
        rollet.AddClip("Unfold", 1f, (0.2f, "DisableBigCard"), (1f, "Finish"));
        // The two animation components are cross-wired: the big card's gets the rollet animator,
        // and the rollet's gets the big silver card node, found by its path under the view.
        Add<BigCardAnimation>(v, "Main/Cards").unfoldCardAnimator = rollet;
        Add<SmallsCardAnimation>(v, "Rollet").bigCard = v.transform.Find("Main/Cards/Silver_Card").gameObject;
        Sprite<UISprite>(v, "Rollet/ClearAllButton", "Button");
        Add<ArchTweenButton>(v, "Rollet/ClearAllButton");
        Add<UILabel>(v, "Rollet/ClearAllButton/Label");
        Add<ArchTweenButton>(v, "Rollet/ShowAllCollider");
        Add<UILabel>(v, "Main/Title").text = "Bear point draw";
        BearPointCardView view = v.AddComponent<BearPointCardView>();
        view.onceButton = Host.Node(v, "Main/Buttons/Once");
        view.freeButton = Host.Node(v, "Main/Buttons/Free");
        // The UILabel has to sit on the same Timer node as the ExpiredTimeLabel, because Cards
        // reads the timer text through rouletteDtm.GetComponent<UILabel>().
        Add<UILabel>(v, "Main/Buttons/Once/Timer");
        view.rouletteDtm = Add<ExpiredTimeLabel>(v, "Main/Buttons/Once/Timer");
        // This builds six cards, Card0 to Card5, and each one's optionNumber equals its index, so
        // smallCards[2] is the card the printout calls card 3.
        view.smallCards = Enumerable.Range(0, 6).Select(i =>
        {
            GameObject c = Host.Node(v, "Rollet/Card" + i);
            Sprite<UISprite>(c, "ProductItem", null);
            Add<ProductRenderer>(c, "ProductItem");
            Add<UILabel>(c, "ProductItem/Label");
            Add<ButtonProperty>(c, "").optionNumber = i;
            Animator a = c.AddComponent<Animator>();
            a.AddClip("Ready", 0f, (0f, "ShowFront"));
            // Finish lasts 0.6 s and raises ShowBack at its halfway point, so the 1 s run after
            // each pick lets it reach Exit.
            a.AddClip("Finish", 0.6f, (0.3f, "ShowBack"), (0.6f, "Exit"));
            c.AddComponent<SmallCardAnimation>();
            return c.AddComponent<BearPointSmallCard>();
        }).ToList();
        return view;
    }

    public static ButtonProperty Choice(string option)
    {
        // Each call makes a new unparented GameObject named after the option, so a choice never
        // carries state over from an earlier draw.
        return new GameObject(option).AddComponent<ButtonProperty>().Also(p => p.optionText = option);
    }

    /// <summary>
    /// Runs the action on the value and returns that same value, so a setup step can sit inside a
    /// single expression.
    /// </summary>
    static T Also<T>(this T t, Action<T> a)
    {
        a(t);
        return t;
    }

    static void Cards(BearPointCardView view, string when)
    {
        // A face is printed only for a card in the Back state, as its label text; every other card
        // prints "-". One pick among six therefore reads like "-, -, x, -, -, -".
        Console.WriteLine("== Bear points {0}: points {1}, faces [{2}], close button {3}, free button {4}, timer \"{5}\"", when, Lobby.inst.user.PlayUser.bearPoint,
            string.Join(", ", view.smallCards.Select(c => c.GetCardState() == BearPointCard.CardState.Back ? c.GetComponentInChildren<UILabel>().text : "-")),
            BigPopupControl.inst.closeButton.activeSelf, view.freeButton.activeSelf, view.rouletteDtm.GetComponent<UILabel>().text);
    }

    public static void BearPointDraw()
    {
        Engine.Reset();
        GameServer.Reset();
        GoodsArt();
        // The lobby's user starts with the server's points, so both copies agree until the last
        // part changes only the server's.
        Lobby.inst.user.Update(new PlayUser { userNum = GameServer.user.userNum, nickname = GameServer.user.nickname, bearPoint = GameServer.user.bearPoint });
        BearPointCardView view = BuildBearPoint(Host.Node(null, "UI Root"));
        Engine.Step();
        BigPopupControl.inst.ShowBigPopup<BearPointCardView>();
        Engine.Step();
        Cards(view, "opened");

        view.SelectCard(Choice("Once"));
        Engine.Run(2.2f);
        // Index 2 is the third card, the one the next printout names.
        view.SelectSmallCard(view.smallCards[2].GetComponent<ButtonProperty>());
        Engine.Run(1f);
        Cards(view, "after one paid draw and picking card 3");
        Popups("after the paid draw");
        PopUpControl.inst.Close();
        // ClearAllButton is the button the printout calls "draw again"; its label text is printed
        // before the later taps on it.
        Program.Tap(view.gameObject, "Rollet/ClearAllButton");
        Engine.Step();
        Cards(view, "after \"draw again\"");

        view.SelectCard(Choice("SixTimes"));
        Engine.Run(2.2f);
        view.SelectSmallCard(view.smallCards[0].GetComponent<ButtonProperty>());
        Engine.Run(1f);
        Cards(view, "six draws, card 1 flipped");
        // Only card 1 has been picked at this point, so the next printout shows what ShowAll
        // leaves on the other five cards after 2 s.
        Program.Tap(view.gameObject, "Rollet/ShowAllCollider");
        Engine.Run(2f);
        Cards(view, "six draws after ShowAll");
        Popups("after six draws");
        PopUpControl.inst.Close();
        Console.WriteLine("== Bear points: return button \"{0}\"", view.transform.Find("Rollet/ClearAllButton/Label").GetComponent<UILabel>().text);
        Program.Tap(view.gameObject, "Rollet/ClearAllButton");
        Engine.Step();

        view.SelectCard(Choice("Free"));
        Engine.Run(2.2f);
        view.SelectSmallCard(view.smallCards[5].GetComponent<ButtonProperty>());
        Engine.Run(1f);
        Popups("after the free draw");
        PopUpControl.inst.Close();
        Program.Tap(view.gameObject, "Rollet/ClearAllButton");
        Engine.Step();
        Cards(view, "after the free draw and reset");

        // The lobby's copy of the points is stale: the client lets the draw go, the server refuses it.
        GameServer.user.bearPoint = 50;
        view.SelectCard(Choice("SixTimes"));
        Engine.Run(0.5f);
        Cards(view, "after a purchase the server refused");
        Engine.Run(2f);
        // The popup is closed and reopened so the last draw starts from a freshly shown view.
        BigPopupControl.inst.OnClickClose();
        Engine.Run(0.5f);
        BigPopupControl.inst.ShowBigPopup<BearPointCardView>();
        Engine.Step();
        // Now the lobby's copy matches the server's 50 points. The opened popups are cleared so
        // the last printout holds only what a single draw at 50 points brings up.
        Lobby.inst.user.PlayUser.bearPoint = 50;
        PopUpControl.inst.opened.Clear();
        view.SelectCard(Choice("Once"));
        Popups("with 50 points");
    }
}
