using UnityEngine;

/// <summary>
/// A zombie on the grid. GameManager sets it up right after Instantiate, often under an inactive
/// board, so it finds its parts when they are needed rather than in Awake.
/// </summary>
public class Block : MonoBehaviour {
    public int xIdx = 0;
    public int yIdx = 0;
    public int iBlockSkinIdx = 0;
    public int iHp = 0;

    bool bDeath = false;

    /// <summary>
    /// A new zombie (bLoad false) takes a random skin of the four; a loaded one gets its saved skin.
    /// </summary>
    public void SetHp(int hp, bool bLoad) {
        iHp = hp;
        ShowHp();
        if (bLoad == false) {
            setZombieSkin(Random.Range(0, 4));
        }
    }

    public void setIdx(int _xIdx, int _yIdx) {
        xIdx = _xIdx;
        yIdx = _yIdx;
    }

    public void setZombieSkin(int idx) {
        iBlockSkinIdx = idx;
        int k = idx + 1;
        GetComponent<UISprite>().spriteName = "zombie" + k;
    }

    public int GetHp() {
        return iHp;
    }

    public void Hit() {
        iHp--;
        ShowHp();
        if (iHp <= 0) {
            OnDeath();
        }
    }

    /// <summary>
    /// Counts the kill for the turn's combo and for its skin's achievement, once.
    /// </summary>
    public void OnDeath() {
        if (bDeath) return;
        bDeath = true;

        GameManager gm = GameManager._Instantiate;
        gm.OnDeathBlockCounting();
        if (iBlockSkinIdx == 0) {
            gm.Acvs_Kill_Mummy++;
        } else if (iBlockSkinIdx == 1) {
            gm.Acvs_Kill_Skull++;
        } else if (iBlockSkinIdx == 2) {
            gm.Acvs_Kill_YellowHat++;
        } else if (iBlockSkinIdx == 3) {
            gm.Acvs_Kill_RedHat++;
        }
        SoundManager._Instantiate.playSound(5, 1.0f);
        Destroy(gameObject);
    }

    void ShowHp() {
        transform.Find("HP").GetComponent<UILabel>().text = "" + iHp;
    }
}
