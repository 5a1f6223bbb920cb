/*
 * A collectible that spins in place. Get waits 0.15 s, plays a pickup sound chosen by character,
 * starts the shared collect animation at the coin's model, adds one coin and deactivates itself.
 */
using System.Collections;
using UnityEngine;

public class Coin : MonoBehaviour {

    public Transform fbx;

    /// <summary>
    /// Degrees per second about the model's y axis.
    /// </summary>
    private float speed = 50;

    private void Update() {
        fbx.Rotate(0, Time.deltaTime * speed, 0);
    }

    public void Get() {
        StartCoroutine(GetCoroutine());
    }

    IEnumerator GetCoroutine() {
        yield return new WaitForSeconds(0.15f);
        if (GameScript.Instance.currentCharacterId == (int)Player.Hero.birdClimb) {
            SoundManager.Instance.Play(SoundManager.Sound.birdClimbDiamond);
        } else if (GameScript.Instance.currentCharacterId == (int)Player.Hero.circles) {
            SoundManager.Instance.Play(SoundManager.Sound.circlesCoin);
        } else {
            SoundManager.Instance.Play(SoundManager.Sound.pickupCoin);
        }
        GameScript.Instance.coinAnim.ShowAnim(fbx);
        GameScript.Instance.AddCoin(1);
        // Deactivating stops both the spin and this coroutine; Box.SetState reactivates the coin
        // when its tile is reused.
        gameObject.SetActive(false);
    }
}
