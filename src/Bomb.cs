/*
 * Stores a bomb pickup's grid cell for Ball to pass to GameManager.OnBomb.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
    public int xIdx = 0;
    public int yIdx = 0;

    public void SetIDX(int _xIdx, int _yIdx) {
        xIdx = _xIdx;
        yIdx = _yIdx;
    }
}
