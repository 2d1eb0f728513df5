/*
 * Drives the bear-point card popup through the stub engine. Each test resets the engine and game
 * server, builds the view under a fresh root and opens it through the big-popup control. It then
 * picks cards while advancing simulated time, checking the card faces, the popups opened and the
 * points held by both the server and the lobby user.
 */
using System;
using System.Linq;
using BlackSurvival.Model;
using Neptune.Http;
using UnityEngine;
using Xunit;

public class BearPointTests
{
    /// <summary>
    /// The Engine.Step after building, and again after ShowBigPopup, lets the queued lifecycle
    /// calls run before the test touches the view. bearPoint sets only the lobby user's balance:
    /// after Open(50) the server still holds 1500.
    /// </summary>
    static BearPointCardView Open(int bearPoint)
    {
        Engine.Reset();
        GameServer.Reset();
        Program.GoodsArt();
        Lobby.inst.user.Update(new PlayUser { userNum = GameServer.user.userNum, nickname = GameServer.user.nickname, bearPoint = bearPoint });
        BearPointCardView view = Program.BuildBearPoint(Host.Node(null, "UI Root"));
        Engine.Step();
        BigPopupControl.inst.ShowBigPopup<BearPointCardView>();
        Engine.Step();
        return view;
    }

    /// <summary>
    /// Gives one entry per small card: the text of its first UILabel when the card is in state
    /// Back, otherwise null. So Assert.All(..., Assert.Null) means no card shows a face.
    /// </summary>
    static string[] Faces(BearPointCardView view)
    {
        return view.smallCards.Select(c => c.GetCardState() == BearPointCard.CardState.Back ? c.GetComponentInChildren<UILabel>().text : null).ToArray();
    }

    [Fact]
    public void PaidSixAndFreeDrawsShowTheServersRewardsAndResetForAnotherDraw()
    {
        BearPointCardView view = Open(1500);
        // The seeded Random makes the server's draws repeat from run to run. Engine.Run(2.2f)
        // advances simulated time before a small card is picked.
        GameServer.random = new Random(1);
        view.SelectCard(Program.Choice("Once"));
        Engine.Run(2.2f);
        view.SelectSmallCard(view.smallCards[2].GetComponent<ButtonProperty>());
        Engine.Run(1f);
        string face = Faces(view)[2];
        // The popup text must be the picked card's face label plus a fixed suffix, so the face
        // shown and the reward given agree. The next check requires the lobby's copy of the points
        // to match the server.
        Assert.Equal(face + "을 보상으로 받았습니다", PopUpControl.inst.opened.Single().text);
        Assert.Equal(GameServer.user.bearPoint, Lobby.inst.user.PlayUser.bearPoint);
        PopUpControl.inst.Close();
        // After a draw, the ClearAllButton label changes. Tapping it and stepping once must leave
        // every card without a face.
        Assert.Equal("다시 뽑기", view.transform.Find("Rollet/ClearAllButton/Label").GetComponent<UILabel>().text);
        Program.Tap(view.gameObject, "Rollet/ClearAllButton");
        Engine.Step();
        Assert.All(Faces(view), Assert.Null);

        view.SelectCard(Program.Choice("SixTimes"));
        Engine.Run(2.2f);
        // ShowAllCollider reveals all six cards together, and exactly one popup is expected for
        // the whole set of rewards.
        Program.Tap(view.gameObject, "Rollet/ShowAllCollider");
        Engine.Run(2f);
        Assert.All(Faces(view), Assert.NotNull);
        Assert.Equal("베어포인트 뽑기 보상이 모두 지급되었습니다.", PopUpControl.inst.opened.Single().text);
        PopUpControl.inst.Close();
        Program.Tap(view.gameObject, "Rollet/ClearAllButton");
        Engine.Step();

        view.SelectCard(Program.Choice("Free"));
        Engine.Run(2.2f);
        view.SelectSmallCard(view.smallCards[5].GetComponent<ButtonProperty>());
        Engine.Run(1f);
        Assert.Contains(Faces(view)[5], PopUpControl.inst.opened.Single().text);
        PopUpControl.inst.Close();
        Program.Tap(view.gameObject, "Rollet/ClearAllButton");
        Engine.Step();
        // After the free draw, the free button hides and the countdown text must start with
        // 03:59:5. The third test gives the same reading one hour further on.
        Assert.False(view.freeButton.activeSelf);
        Assert.StartsWith("03:59:5", view.rouletteDtm.GetComponent<UILabel>().text);
    }

    [Fact]
    public void TooFewPointsAlertsAtOnceAndAServerRefusalBringsTheCloseButtonBack()
    {
        // With 50 points, choosing Once must raise the shortage popup within one step, and the
        // server balance stays at 1500.
        BearPointCardView view = Open(50);
        view.SelectCard(Program.Choice("Once"));
        Engine.Step();
        Assert.Equal("포인트부족", PopUpControl.inst.opened.Single().text);
        Assert.Equal(1500, GameServer.user.bearPoint);

        // The lobby now believes it has 1500 while the server holds 50, so the draw reaches the
        // server and is refused. The close button is hidden at once and must be back within 0.5 s,
        // with no face shown and the server still at 50.
        Lobby.inst.user.PlayUser.bearPoint = 1500;
        GameServer.user.bearPoint = 50;
        view.SelectCard(Program.Choice("SixTimes"));
        Assert.False(BigPopupControl.inst.closeButton.activeSelf);
        Engine.Run(0.5f);
        Assert.True(BigPopupControl.inst.closeButton.activeSelf);
        Assert.All(Faces(view), Assert.Null);
        Assert.Equal(50, GameServer.user.bearPoint);
    }

    [Fact]
    public void FreeButtonWaitsOutTheCooldownFromTheLastFreeDraw()
    {
        BearPointCardView view = Open(0);
        // Sets the last free draw one hour back, shifted by the offset from
        // ApiConstants.GetTimeZoneOffsetHour. Showing the popup again re-reads it, so the
        // countdown starts with 02:59:5.
        Lobby.inst.user.PlayUser.lastFreeBpRouletteDtm = DateTime.UtcNow.AddHours(-1 - ApiConstants.GetTimeZoneOffsetHour());
        BigPopupControl.inst.ShowBigPopup<BearPointCardView>();
        Engine.Step();
        Assert.False(view.freeButton.activeSelf);
        Assert.StartsWith("02:59:5", view.rouletteDtm.GetComponent<UILabel>().text);
        // Five hours back the cooldown has passed, so showing the popup again brings the free
        // button back.
        Lobby.inst.user.PlayUser.lastFreeBpRouletteDtm = DateTime.UtcNow.AddHours(-5 - ApiConstants.GetTimeZoneOffsetHour());
        BigPopupControl.inst.ShowBigPopup<BearPointCardView>();
        Engine.Step();
        Assert.True(view.freeButton.activeSelf);
    }
}
