using System.Collections;
using UnityEngine;

/// <summary>
/// A box that, once stood on, slides one tile (2.75 units along z) forward or back with the player
/// on it and tells GameScript.MoveOnBox. Forward boxes slide into the gap after them, backward ones
/// into the gap before them.
/// </summary>
public class MovingBox : MonoBehaviour {

    public enum Move {
        forward,
        backward
    }

    [HideInInspector]
    public bool moved;

    private Box myBox;
    private Move move;
    private bool playerOnBox;

    public void InitMyBox(Box box) {
        myBox = box;
        move = (box.movingForward == this) ? Move.forward : Move.backward;
    }

    /// <summary>
    /// Called when a box slot takes this type: clears the last use (Box.SetState resets the position).
    /// </summary>
    public void Enable() {
        StopAllCoroutines();
        moved = false;
        playerOnBox = false;
    }

    public void JumpOn() {
        if (moved) {
            return;
        }
        playerOnBox = true;
        StopCoroutine("MoveCor");
        StartCoroutine("MoveCor");
    }

    /// <summary>
    /// Leaving before the slide starts keeps the box in place.
    /// </summary>
    public void JumpOff() {
        playerOnBox = false;
    }

    /// <summary>
    /// After 0.3 s on the box it slides one tile in about 0.33 s. The player is moved to the next
    /// tile at the start, so a hop during the slide counts from where the box ends.
    /// </summary>
    IEnumerator MoveCor() {
        yield return new WaitForSeconds(0.3f);
        if (!playerOnBox || GameScript.Instance.gameOver) {
            yield break;
        }

        moved = true;
        GameScript.Instance.stickToBox = true;
        GameScript.Instance.MoveOnBox(move);

        Vector3 from = myBox.trans.position;
        Vector3 to = from + new Vector3(0, 0, move == Move.forward ? 2.75f : -2.75f);
        for (float i = 0; i < 1; i += Time.deltaTime * 3) {
            myBox.trans.position = Vector3.Lerp(from, to, i);
            yield return null;
        }
        myBox.trans.position = to;
        GameScript.Instance.stickToBox = false;
    }
}
