/*
 * Drives a piranha that leaps on a repeating timer and eats the player when the player's contact
 * falls inside an open eat window. StartAnim restarts the Jump coroutine, which switches
 * allowToEatInAir on and off around each leap. JumpOn, JumpOff and JumpOver are the player-contact
 * entry points, and they read that flag together with playerOnPiranha. EatPlayer ends the game
 * through GameScript, plays a sound and starts JawAnim, which slides both jaw transforms between
 * the poses fixed in Awake.
 */
using System.Collections;
using UnityEngine;

public class Piranha : MonoBehaviour
{

    public Transform jawDown;
    public Transform jawUp;

    private float jawUpClosed;
    private float jawDownOpen;
    private Vector3 jawUpOpenPosition;
    private Vector3 jawUpClosePosition;
    private Vector3 jawDownOpenPosition;
    private Vector3 jawDownClosePosition;
    private Transform parentTrans;
    private Animation anim;
    private Box myBox;
    private bool playerOnPiranha;
    private float jumpStartTime;


    private float jawUpOpen = -0.5f;
    private float jawDownClosed = -0.25f;

    // Use this for initialization
    void Awake()
    {
        // Each jaw pose keeps its authored y and z values, and only x is replaced with the open or
        // closed offset.
        jawDownOpenPosition = jawDown.localPosition;
        jawDownClosePosition = jawDown.localPosition;
        jawUpOpenPosition = jawUp.localPosition;
        jawUpClosePosition = jawUp.localPosition;
        jawDownOpenPosition.x = jawDownOpen;
        jawDownClosePosition.x = jawDownClosed;
        jawUpOpenPosition.x = jawUpOpen;
        jawUpClosePosition.x = jawUpClosed;

        anim = this.animation;
        parentTrans = transform.parent;
    }

    public void InitMyBox(Box box)
    {
        myBox = box;
    }

    public void StartAnim()
    {
        // Turns the parent to one of four headings (0, 90, 180 or 270 degrees), because the int
        // overload of Range excludes 4.
        parentTrans.localRotation = Quaternion.Euler(0, Random.Range(0, 4) * 90, 0);
        // Stopping by name first keeps only one Jump loop running when StartAnim is called again,
        // and the stopped loop's eat window is closed with it.
        StopCoroutine("Jump");
        allowToEatInAir = false;
        StartCoroutine("Jump");
    }


    public void JumpOn()
    {
        // Contact inside the window kills at once. Otherwise standing is recorded, so the leap
        // itself can eat the player when it launches.
        if (allowToEatInAir)
            EatPlayer();
        else
            playerOnPiranha = true;
    }

    public void JumpOff()
    {
        playerOnPiranha = false;
        if (GameScript.Instance.gameOver)
            return;
    
    }

    public void JumpOver()
    {
        if (GameScript.Instance.gameOver)
            return;

        // Passing over the piranha only kills while the window is open.
        if (allowToEatInAir)
            EatPlayer();
    }

    private void EatPlayer()
    {
        GameScript.Instance.showBlood = true;
        GameScript.Instance.GameOverPopup();
        PlayJawAnim();
        SoundManager.Instance.Play(SoundManager.Sound.piranhaEat);
    }

    private bool allowToEatInAir;

    IEnumerator Jump()
    {
        do
        {
            // One cycle is a 2 to 2.5 s rest, then the window opens 0.1 s later, the leap starts
            // 0.26 s after that, and the window closes 0.4 s into the leap. A 0.3 s pause follows,
            // for about 3.06 to 3.56 s in all.
            yield return new WaitForSeconds(Random.Range(2f, 2.5f));
            yield return new WaitForSeconds(0.1f);
            allowToEatInAir = true;
            yield return new WaitForSeconds(0.26f);
            anim.Rewind();
            anim.Play();
            jumpStartTime = Time.time;
            if (playerOnPiranha)
            {
                EatPlayer();
                // Ending the loop here stops further leaps after the kill.
                yield break;
            }
            else if (!GameScript.Instance.gameOver)
            {
                float distanceToPlayer = Vector3.Distance(parentTrans.position, GameScript.Instance.playerParent.position);
                if (distanceToPlayer < 40f)
                {
                    if (distanceToPlayer > 5f)
                        SoundManager.Instance.Play(SoundManager.Sound.piranhaJump, distanceToPlayer * -0.028571429f + 1.1428572f);
                    else
                        SoundManager.Instance.Play(SoundManager.Sound.piranhaJump);
                }
            }

            yield return new WaitForSeconds(0.1f);

            yield return new WaitForSeconds(0.3f);
            allowToEatInAir = false;

            yield return new WaitForSeconds(0.3f);

        } while (gameObject.activeInHierarchy);
    }

    private void PlayJawAnim()
    {      
        StartCoroutine("JawAnim");
    }

    IEnumerator JawAnim()
    {
        // A step of deltaTime times 32 opens the jaws in about 1/32 s at any frame rate. The
        // assignments after the loop snap to the exact end pose, because i stops short of 1.
        for (float i = 0; i < 1; i += Time.deltaTime * 32)
        {
            jawDown.localPosition = Vector3.Lerp(jawDownClosePosition, jawDownOpenPosition, i);
            jawUp.localPosition = Vector3.Lerp(jawUpClosePosition, jawUpOpenPosition, i); yield return new WaitForEndOfFrame();
        }
        jawDown.localPosition = jawDownOpenPosition;
        jawUp.localPosition = jawUpOpenPosition;

        yield return new WaitForSeconds(0.2f);
        // After the jaws hold open for 0.2 s, they close at a rate of 24 per second, which takes
        // about 1/24 s.
        for (float i = 0; i < 1; i += Time.deltaTime * 24)
        {
            jawDown.localPosition = Vector3.Lerp(jawDownOpenPosition, jawDownClosePosition, i);
            jawUp.localPosition = Vector3.Lerp(jawUpOpenPosition, jawUpClosePosition, i); yield return new WaitForEndOfFrame();
        }
        jawDown.localPosition = jawDownClosePosition;
        jawUp.localPosition = jawUpClosePosition;

    }
}
