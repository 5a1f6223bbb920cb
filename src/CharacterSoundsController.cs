/*
 * Plays per-character jump sounds and, during a run, a random idle sound every 1.5 to 5.5 seconds.
 * Game events switch the component: start and resume turn on the timer in Update, and game over
 * and its popup turn it off. Each character's entry in sounds is found by the current character id
 * and names an inclusive range of sound enum values to pick from.
 */
using UnityEngine;

public class CharacterSoundsController : MonoBehaviour {
    [System.Serializable]
    public class CharacterSndInfo {
        public string nameTmp;
        public SoundManager.Sound smallJump;
        public SoundManager.Sound bigJump;
        public bool enableRandomSounds;
        /// <summary>
        /// Random sounds are drawn between the integer values of firstSnd and lastSnd, with lastSnd
        /// included.
        /// </summary>
        public SoundManager.Sound firstSnd;
        public SoundManager.Sound lastSnd;
    }

    public CharacterSndInfo[] sounds;
    private float nextSoundTime;
    /// <summary>
    /// Remembered so that two random sounds in a row differ whenever the range holds more than one
    /// value.
    /// </summary>
    private int lastRandomSnd = -1;
    private float minTime = 1.5f;
    private float maxTime = 5.5f;

    void Start() {
        GameScript.Instance.OnGameStart += this.StartRandomSound;
        GameScript.Instance.OnResumeGameAfterGameOver += this.StartRandomSound;
        GameScript.Instance.OnGameOverPopup += this.StopRandomSound;
        GameScript.Instance.OnGameOver += this.StopRandomSound;
        // Update stays disabled until a game start or resume event arrives.
        enabled = false;
    }

    void StartRandomSound() {
        if (sounds[GameScript.Instance.currentCharacterId].enableRandomSounds) {
            NextRandomSnd();
            enabled = true;
        }
    }

    void PlayRandomSnd() {
        int newRandomSound = -1;
        int nope = 0;

        // A range with one value has no alternative, so the repeat check is skipped.
        if (sounds[GameScript.Instance.currentCharacterId].firstSnd == sounds[GameScript.Instance.currentCharacterId].lastSnd) {
            newRandomSound = (int)sounds[GameScript.Instance.currentCharacterId].firstSnd;
        } else {
            do {
                // The integer overload excludes its max, hence the +1. For example, first 10 and
                // last 12 gives 10, 11 or 12, and it rolls again while the result equals the
                // previous pick.
                newRandomSound = Random.Range((int)sounds[GameScript.Instance.currentCharacterId].firstSnd, ((int)sounds[GameScript.Instance.currentCharacterId].lastSnd) + 1);
                // After about 10000 tries the loop logs an error and keeps the last roll.
                if (nope++ > 9999) {
                    Debug.LogError("wd exp");
                    break;
                }
            } while (newRandomSound == lastRandomSnd);
        }

        // After game over the timer keeps running, but no sound is played.
        if (!GameScript.Instance.gameOver) {
            SoundManager.Instance.Play((SoundManager.Sound)newRandomSound);
        }
        lastRandomSnd = newRandomSound;
    }

    void NextRandomSnd() {
        nextSoundTime = Time.time + UnityEngine.Random.Range(minTime, maxTime);
    }

    void Update() {
        if (Time.time > nextSoundTime) {
            // The flag is checked again each time because the current character may have changed.
            if (sounds[GameScript.Instance.currentCharacterId].enableRandomSounds) {
                PlayRandomSnd();
                NextRandomSnd();
            } else {
                enabled = false;
            }
        }
    }

    void StopRandomSound() {
        enabled = false;
    }

    public void PlaySmallJump() {
        SoundManager.Instance.Play(sounds[GameScript.Instance.currentCharacterId].smallJump);
    }

    public void PlayBigJump() {
        SoundManager.Instance.Play(sounds[GameScript.Instance.currentCharacterId].bigJump);
    }
}
