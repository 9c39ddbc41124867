using UnityEngine;

/// <summary>
/// Marks the extra-ball pickup; the save code looks for it.
/// </summary>
public class AddBall : MonoBehaviour {
}
