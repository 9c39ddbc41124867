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
    }

    public void OnLeaderBoard() {
        SetMode(CGame.GameMode.LeaderBoard);
    }

    /// <summary>
    /// Closes the shop, achievement or leaderboard screen.
    /// </summary>
    public void OnShopExit() {
        SetMode(CGame.GameMode.Menu);
    }
}
