using System.Collections;
using UnityEngine;

/// <summary>
/// The crocodile's head on the first crocodile box. Enabled, its jaw stands open and bites a player
/// still standing on it 0.5 s after landing; disabled, it stays shut and harmless.
/// </summary>
public class Jaw : MonoBehaviour {

    public Transform jawUp;

    private bool jawEnabled;
    private bool playerOnJaw;
    private Quaternion jawClosedRotation;
    private Quaternion jawOpenRotation;

    void Awake() {
        jawClosedRotation = jawUp.localRotation;
        Vector3 closed = jawClosedRotation.eulerAngles;
        jawOpenRotation = Quaternion.Euler(closed.x - 35, closed.y, closed.z);
    }

    public void InitMyBox(Box box) {
    }

    public void Enable() {
        StopAllCoroutines();
        jawEnabled = true;
        playerOnJaw = false;
        jawUp.localRotation = jawOpenRotation;
    }

    public void Disable() {
        StopAllCoroutines();
        jawEnabled = false;
        playerOnJaw = false;
        jawUp.localRotation = jawClosedRotation;
    }

    public void JumpOn() {
        if (!jawEnabled) {
            return;
        }
        playerOnJaw = true;
        StopCoroutine("BiteCor");
        StartCoroutine("BiteCor");
    }

    public void JumpOff() {
        playerOnJaw = false;
        StopCoroutine("BiteCor");
    }

    IEnumerator BiteCor() {
        yield return new WaitForSeconds(0.5f);
        if (playerOnJaw && !GameScript.Instance.gameOver) {
            EatPlayer();
        }
    }

    private void EatPlayer() {
        jawEnabled = false;
        GameScript.Instance.showBlood = true;
        GameScript.Instance.GameOverPopup();
        StartCoroutine("CloseJawCor");
        SoundManager.Instance.Play(SoundManager.Sound.piranhaEat);
    }

    /// <summary>
    /// Snaps the jaw shut in about 1/32 s of frame time, as Piranha's jaws open.
    /// </summary>
    IEnumerator CloseJawCor() {
        for (float i = 0; i < 1; i += Time.deltaTime * 32) {
            jawUp.localRotation = Quaternion.Lerp(jawOpenRotation, jawClosedRotation, i);
            yield return new WaitForEndOfFrame();
        }
        jawUp.localRotation = jawClosedRotation;
    }
}
