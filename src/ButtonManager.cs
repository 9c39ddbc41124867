using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// The buttons' click handlers, one a button.
/// </summary>
public class ButtonManager : MonoBehaviour {
    public static ButtonManager _Instantiate = null;

    void Awake() {
        _Instantiate = this;
    }

    void SetMode(CGame.GameMode mode) {
        CGame._Instantiate.ChangeGameMode(mode);
        CGame._Instantiate.ChangeGameModeSetting();
    }

    string SoundSpriteName() {
        if (SoundManager._Instantiate.bVolum) {
            return "sound on";
        }
        return "sound off";
    }

    public void OnPlay() {
        GameManager._Instantiate.init();
        SetMode(CGame.GameMode.Play);
    }

    public void OnPause() {
        Time.timeScale = 0.0f;
        GameManager._Instantiate.OnPauseWaveTextUpdate();
        CGame._Instantiate.U_Pause_Sound.spriteName = SoundSpriteName();
        SetMode(CGame.GameMode.Pause);
    }

    public void OnContinue() {
        Time.timeScale = 1.0f;
        SetMode(CGame.GameMode.Play);
    }

    public void OnReset() {
        Time.timeScale = 1.0f;
        GameManager._Instantiate.init();
        SetMode(CGame.GameMode.Play);
    }

    public void OnExit() {
        Time.timeScale = 1.0f;
        CGame._Instantiate.OnSaveData();
        SetMode(CGame.GameMode.Menu);
    }

    public void OnSound() {
        SoundManager._Instantiate.bVolum = !SoundManager._Instantiate.bVolum;
        CGame._Instantiate.U_Pause_Sound.spriteName = SoundSpriteName();
        CGame._Instantiate.U_Fail_Sound.spriteName = SoundSpriteName();
        CGame._Instantiate.OnSaveInvenData();
    }

    /// <summary>
    /// Doubles the game speed until the rows next step down.
    /// </summary>
    public void OnFast() {
        Time.timeScale = 2.0f;
    }

    public void OnWatchVideo() {
        MultiPlayMenuManager._instance.ShowRewardVideo();
    }

    public void OnShop() {
        GameManager gm = GameManager._Instantiate;
        gm.g_Shop_CoinLabel.GetComponent<UILabel>().text = "" + gm.iCoin;
        gm.refresh_ShopCoin();
        SetMode(CGame.GameMode.Shop);
    }

    /// <summary>
    /// Signs out when signed in and in when signed out; the login sprite then shows the new state.
    /// </summary>
    public void OnLogin() {
        if (MultiPlayMenuManager._instance.Authenticated) {
            MultiPlayMenuManager._instance.SignOut();
        } else {
            MultiPlayMenuManager._instance.SignIn();
        }
        CGame._Instantiate.ChangeGameMode(CGame.GameMode.Shop);
    }

    /// <summary>
    /// An owned skin is selected; a locked one costs 100 coins times its index and is bought and
    /// selected when the coins cover it, else nothing changes.
    /// </summary>
    public void OnBallSkin(int idx) {
        GameManager gm = GameManager._Instantiate;
        if (gm.bBallSkins[idx] == false) {
            int iPrice = 100 * idx;
            if (gm.iCoin < iPrice) {
                return;
            }
            gm.iCoin -= iPrice;
            gm.bBallSkins[idx] = true;
        }
        gm.iBallSkinIDX = idx;
        gm.prevCoin = gm.iCoin;
        gm.g_Shop_CoinLabel.GetComponent<UILabel>().text = "" + gm.iCoin;
        gm.refresh_ShopCoin();
        CGame._Instantiate.OnSaveInvenData();
        MultiPlayMenuManager._instance.SaveProgress();
    }

    public void OnAchivement() {
        SetMode(CGame.GameMode.Acivement);
        bool[] bUnlocked = MultiPlayMenuManager._instance.mProgress.data.mUnlockedAchievement;
        for (int i = 0; i < bUnlocked.Length; ++i) {
            int k = i + 1;
            UILabel label = GameObject.Find("Achivement" + k).GetComponent<UILabel>();
            if (bUnlocked[i]) {
                label.text = "Clear";
            } else {
                label.text = "Lock";
            }
        }
    }

    /// <summary>
    /// Lists the top scores under LeaderBoard_Bar, best first. The screen is shown first, as each
    /// entry's Leader_PfInfo finds LeaderBoard_Bar when it wakes.
    /// </summary>
    public void OnLeaderBoard() {
        SetMode(CGame.GameMode.LeaderBoard);
        Transform tr_Bar = GameObject.Find("LeaderBoard_Bar").transform;
        for (int i = 0; i < tr_Bar.childCount; ++i) {
            Destroy(tr_Bar.GetChild(i).gameObject);
        }

        GameObject g_Info = Resources.Load("Prefeb/Leader_PfInfo") as GameObject;
        List<LeaderboardScore> scores = MultiPlayMenuManager._instance.LoadScores();
        for (int i = 0; i < scores.Count; ++i) {
            GameObject g = Instantiate(g_Info, Vector3.zero, Quaternion.identity, tr_Bar);
            g.transform.localPosition = new Vector2(0, -100 * i);
            g.transform.Find("rank").GetComponent<UILabel>().text = "" + scores[i].rank;
            g.transform.Find("name").GetComponent<UILabel>().text = scores[i].userName;
            g.transform.Find("score").GetComponent<UILabel>().text = "" + scores[i].value;
        }
    }

    /// <summary>
    /// Closes the shop, achievement or leaderboard screen.
    /// </summary>
    public void OnShopExit() {
        SetMode(CGame.GameMode.Menu);
    }
}
