/*
 * Plays a one-shot coin collection animation at a given coin's position and rotation, rewinding it
 * so a new call restarts it from the beginning.
 */
using UnityEngine;

public class CoinAnim : MonoBehaviour {

    public Animation anim;
    private Transform trans;

    // Use this for initialization
    void Start() {
        trans = transform;
    }

    public void ShowAnim(Transform coinTrans) {
        trans.position = coinTrans.position;
        trans.rotation = coinTrans.rotation;
        anim.Rewind();
        anim.Play();
    }
}
