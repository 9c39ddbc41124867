/*
 * Shop checks cover the coin display, the rewarded video, sign-in toggling, and buying or
 * selecting ball skins. Purchases are checked again after a quit event and a restart on the same
 * data folder.
 */
using UnityEngine;
using Xunit;

public class ShopTests {
    /// <summary>
    /// Returns the sprite name shown by the named object's UISprite.
    /// </summary>
    static string Sprite(string name) { return GameObject.Find(name).GetComponent<UISprite>().spriteName; }

    [Fact]
    public void Shop_ShowsTheCoinsSellsAVideoForAHundredAndLogsInAndOut() {
        G.Start();
        G.GM.iCoin = 30;
        Assert.True(Host.Click("ShopButton"));
        Assert.Equal("30", G.Text("ShopCoin"));
        // The video adds 100 coins once the one-second wait lets the reward arrive, and the quit
        // event must save the new total.
        Assert.True(Host.Click("WatchContinueButton"));
        Host.Wait(1);
        Assert.Equal("130", G.Text("ShopCoin"));
        Engine.SendMessageAll("OnApplicationQuit");
        G.Start(G.Dir);
        Assert.Equal(130, G.GM.iCoin);
        Host.Click("ShopButton");

        // The button sprite follows the sign-in state. Starting signed in it shows log in, and
        // each click toggles both the state and the sprite.
        Assert.Equal("log in", Sprite("LoginButton"));
        Host.Click("LoginButton");
        Assert.False(MultiPlayMenuManager._instance.Authenticated);
        Assert.Equal("log out", Sprite("LoginButton"));
        Host.Click("LoginButton");
        Assert.True(MultiPlayMenuManager._instance.Authenticated);
        Assert.Equal("log in", Sprite("LoginButton"));

        Assert.True(Host.Click("ShopExitButton"));
        Assert.Equal(CGame.GameMode.Menu, G.Game.mode);
    }

    [Fact]
    public void BallSkin_IgnoresOneTooDearBuysOneCoveredAndSelectsOneOwned() {
        G.Start();
        G.GM.iCoin = 150;
        Host.Click("ShopButton");
        // BallSkin3 costs more than 150 and is ignored. BallSkin2 costs 100, taking 150 down to
        // 50, and choosing an owned skin again is free.
        Host.Click("BallSkin3");
        Assert.Equal(150, G.GM.iCoin);
        Assert.False(G.GM.bBallSkins[2]);
        Assert.Equal(0, G.GM.iBallSkinIDX);

        Host.Click("BallSkin2");
        Assert.Equal("50", G.Text("ShopCoin"));
        Assert.True(G.GM.bBallSkins[1]);
        Assert.Equal(1, G.GM.iBallSkinIDX);
        Host.Click("BallSkin1");
        Assert.Equal(0, G.GM.iBallSkinIDX);
        Host.Click("BallSkin2");
        Assert.Equal(1, G.GM.iBallSkinIDX);
        Assert.Equal(50, G.GM.iCoin);

        Engine.SendMessageAll("OnApplicationQuit");
        G.Start(G.Dir);
        Assert.Equal(50, G.GM.iCoin);
        Assert.True(G.GM.bBallSkins[1]);
        // Owning skin index 1 starts play at wave 20 with 20 balls and shows its sprites on the
        // head and on the next ball.
        G.Play();
        Assert.Equal("20", G.Text("Wave"));
        Assert.Equal("20", G.Text("BallCount"));
        Assert.Equal("skin2", Sprite("HeadSkin"));
        Assert.Equal("bullet2", G.GM.g_NextBall.GetComponent<UISprite>().spriteName);
    }
}
