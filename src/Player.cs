using UnityEngine;

/// <summary>
/// The shooter at the bottom. Its aim is an angle from straight up, positive to the right.
/// </summary>
public class Player : MonoBehaviour {
    public static float MAX_AIM_ANGLE = 80.0f;

    public float fAimAngle = 0.0f;
    public float fNextPosX = 0.0f;

    Animation ani_Player = null;

    void Awake() {
        ani_Player = GetComponent<Animation>();
    }

    /// <summary>
    /// velX is the negated touch x in UI units; a quarter of it, in degrees, becomes the aim.
    /// </summary>
    public void PlayerRotate(float velX) {
        fAimAngle = Mathf.Clamp(velX * 0.25f, -MAX_AIM_ANGLE, MAX_AIM_ANGLE);
        transform.localEulerAngles = new Vector3(0, 0, -fAimAngle);
    }

    public Vector2 ShootVelo() {
        float fRad = fAimAngle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Sin(fRad), Mathf.Cos(fRad));
    }

    public void init() {
        fNextPosX = 0.0f;
        OnMove();
        PlayerRotate(0.0f);
    }

    public void SetNextMovePos(float x) {
        fNextPosX = x;
    }

    public void OnMove() {
        Vector3 v = transform.localPosition;
        v.x = fNextPosX;
        transform.localPosition = v;
    }

    public void ShootAnimation() {
        ani_Player.Play("Shoot");
    }
}
