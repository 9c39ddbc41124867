using UnityEngine;

/// <summary>
/// Plays the game's sounds while bVolum is on. Clips load from Resources "Sound/0".."Sound/13",
/// "Sound/Shoot" and "Sound/Coin".
/// </summary>
public class SoundManager : MonoBehaviour {
    public static SoundManager _Instantiate = null;

    public bool bVolum = true;

    public AudioSource as_Source = null;
    public AudioClip[] ac_Sounds = null;
    public AudioClip ac_Shoot = null;
    public AudioClip ac_Coin = null;

    void Awake() {
        _Instantiate = this;
        as_Source = gameObject.AddComponent<AudioSource>();
        ac_Sounds = new AudioClip[14];
        for (int i = 0; i < ac_Sounds.Length; ++i) {
            ac_Sounds[i] = Resources.Load("Sound/" + i) as AudioClip;
        }
        ac_Shoot = Resources.Load("Sound/Shoot") as AudioClip;
        ac_Coin = Resources.Load("Sound/Coin") as AudioClip;
    }

    public void playSound(int idx, float volume) {
        if (bVolum) {
            as_Source.PlayOneShot(ac_Sounds[idx], volume);
        }
    }

    public void playShootSound() {
        if (bVolum) {
            as_Source.PlayOneShot(ac_Shoot, 1.0f);
        }
    }

    public void playCoinSound() {
        if (bVolum) {
            as_Source.PlayOneShot(ac_Coin, 1.0f);
        }
    }

    /// <summary>
    /// Silences everything while a video plays, without touching the player's bVolum setting.
    /// </summary>
    public void offSound() {
        AudioListener.pause = true;
    }

    public void onSound() {
        AudioListener.pause = false;
    }
}
