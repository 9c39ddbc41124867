using UnityEngine;

/// <summary>
/// One ball of the pool. GameManager calls setIdx and setSkinIdx before the ball is first active,
/// so those two find what they need themselves.
/// </summary>
public class Ball : MonoBehaviour {
    public Rigidbody2D rg = null;
    public Vector2 Velo = new Vector2();
    public bool FrameCheck = false;
    public bool bColl = false;
    public int idx = 0;

    void Awake() {
        rg = GetComponent<Rigidbody2D>();
    }

    public void setIdx(int _idx) {
        idx = _idx;
    }

    public void setSkinIdx(int skinIdx) {
        GetComponent<UISprite>().spriteName = GameManager._Instantiate.st_BallSkins[skinIdx];
    }

    public void Shoot(Vector2 dir, Vector2 pos) {
        bColl = false;
        transform.localPosition = pos;
        rg.velocity = dir.normalized * GameManager.BALL_SPEED;
    }

    void FixedUpdate() {
        Velo = rg.velocity;
        FrameCheck = true;
    }

    public void onEndBall() {
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        bColl = false;
        NGUITools.SetActive(gameObject, false);
    }

    void OnCollisionEnter2D(Collision2D coll) {
        GameManager gm = GameManager._Instantiate;
        string st_Tag = coll.gameObject.tag;
        if (st_Tag == "WALL" || st_Tag == "TOP") {
            TurnAway(coll.gameObject);
        } else if (st_Tag == "FLOOR") {
            gm.SetRemovePoint(transform.localPosition.x);
            gm.RemoveBall(bColl, idx);
            onEndBall();
        } else if (st_Tag == "BLOCK") {
            Block b = coll.gameObject.GetComponent<Block>();
            b.Hit();
            if (bColl == false) {
                gm.OnCollisionBallCounting();
                bColl = true;
            }
            if (gm.bFadeBall) {
                gm.OffFadeBall();
            }
            if (FrameCheck) {
                Bounce(b);
            }
        }
    }

    /// <summary>
    /// While the ball still touches a wall or the ceiling it keeps heading away from it, even one
    /// launched inside a wall or sent back into it by a zombie.
    /// </summary>
    void OnCollisionStay2D(Collision2D coll) {
        if (coll.gameObject.tag == "WALL" || coll.gameObject.tag == "TOP") {
            TurnAway(coll.gameObject);
        }
    }

    void TurnAway(GameObject g) {
        Vector2 v = rg.velocity;
        if (g.tag == "TOP") {
            v.y = -Mathf.Abs(v.y);
        } else {
            v.x = Mathf.Abs(v.x);
            if (transform.position.x < g.transform.position.x) {
                v.x = -v.x;
            }
        }
        rg.velocity = v;
    }

    /// <summary>
    /// Bounces once a step. Where the ball was before this step tells the face it crossed: within
    /// the zombie's column it hit the top or bottom, within its row a side, else a corner
    /// (5 bottom-right, 6 bottom-left, 7 top-right, 8 top-left).
    /// </summary>
    void Bounce(Block b) {
        Vector2 d = transform.localPosition - b.transform.localPosition;
        Vector2 prev = d - Velo * (Time.fixedDeltaTime / transform.lossyScale.x);
        bool bInColumn = Mathf.Abs(prev.x) < 50.0f;
        bool bInRow = Mathf.Abs(prev.y) < 50.0f;
        Vector2 v = Velo;

        FrameCheck = false;
        if (bInColumn && bInRow == false) {
            v.y = -v.y;
        } else if (bInRow && bInColumn == false) {
            v.x = -v.x;
        } else {
            int corner;
            if (d.y < 0) {
                corner = d.x > 0 ? 5 : 6;
            } else {
                corner = d.x > 0 ? 7 : 8;
            }
            if (GameManager._Instantiate.reflectionBallfromRectangle(b, this, corner)) {
                return;
            }
            v = -Velo;
        }
        rg.velocity = v;
    }

    void OnTriggerEnter2D(Collider2D coll) {
        GameManager gm = GameManager._Instantiate;
        GameObject g = coll.gameObject;

        if (g.tag == "ADDBALL") {
            gm.iAddBallCount++;
        } else if (g.tag == "COIN") {
            gm.getCoin(1);
        } else if (g.tag == "BOMB") {
            Bomb bomb = g.GetComponent<Bomb>();
            gm.OnBomb(bomb.xIdx, bomb.yIdx);
        } else {
            return;
        }
        coll.enabled = false;
        Destroy(g);
    }
}
