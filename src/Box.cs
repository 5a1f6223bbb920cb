/*
 * Manages one platform tile. SetState chooses which child model is visible from a type index,
 * toggles its coin and resets position and motion, and Hide passes index -1 so no model shows.
 * JumpOn, JumpOff and JumpOver are called as the player lands, leaves or passes over the tile, and
 * they forward those events to the Jaw, Piranha or MovingBox helper for matching types. When a
 * sinking tile is landed on, a coroutine sets movement targets that Update eases toward, then
 * starts a steady sink that brings up the game-over popup once the tile falls below world y -2.
 * Update is enabled only while the tile is moving.
 */
using System.Collections;
using UnityEngine;

public class Box : MonoBehaviour {

    //INSPECTOR VARIABLES
    public enum BoxType {
        wood = 0,
        stone = 1,
        leaf = 2,
        ice = 3,
        crocodile0 = 4,
        crocodile1 = 5,
        crocodile2 = 6,
        crocodile3 = 7,
        oldLeaf = 8,
        piranha = 9,
        movingForward = 10,
        movingBackward = 11,
        LENGTH
    }

    /// <summary>
    /// Indexed by BoxType value; SetState activates only the entry whose index equals the data's
    /// type index.
    /// </summary>
    public GameObject[] boxTypes;
    public Jaw jaw;
    public Piranha piranha;
    public MovingBox movingForward;
    public MovingBox movingBackward;

    private bool gotCoin;
    public Coin myCoin;

    //REGULAR VARIABLES
    private Transform _trans;
    /// <summary>
    /// Captured in Awake; every SetState and JumpOff returns the tile here.
    /// </summary>
    private Vector3 defaultLocalPos;
    private Vector3 targetLocalPos;
    private bool drawn;
    private bool backToNormal;
    [HideInInspector]
    public Vector3 drawningLocalPos;
    [HideInInspector]
    public int myType;
    /// <summary>
    /// One sink speed per BoxType, in enum order. A value of 0 means the tile never sinks on
    /// landing, 1 or more means the fast sink, and smaller values mean the dip-then-sink coroutine.
    /// </summary>
    private float[] drawnSpeed = new float[] { 0.3f, 0, 1.25f, 0.15f, 0.2f, 0.2f, 0.2f, 0.2f, 1.25f, 0, 0.2f, 0.2f };
    private bool gameOver;

    /// <summary>
    /// The row index is the BoxType value, and each row holds four flags.
    /// </summary>
    public static bool[,] allowMask = {
            {true, true, true, true},//BoxType.wood
            {true, true, true, true},//BoxType.stone
            {true, true, false, false},//BoxType.leaf
			{false, false, false, true},//BoxType.ice
			{true, true, true, false},
            {false, false, false, false},
            {false, false, false, false},
            {false, false, false, false},
            {false, false, true, false},//oldLeaf
            {true, true, true, true},//piranha
            {true, true, true, true},//movingForward
            {true, true, true, true},//movingBackward
        };

    public Transform trans {
        get {
            if (_trans == null)
                _trans = transform;
            return _trans;
        }
    }

    void Awake() {
        defaultLocalPos = trans.localPosition;

        jaw.InitMyBox(this);
        movingForward.InitMyBox(this);
        movingBackward.InitMyBox(this);

        for (int i = 0; i < boxTypes.Length; i++) {
            boxTypes[i].SetActive(false);
        }
        myCoin.gameObject.SetActive(false);
        // Update stays off until a landing or JumpOff gives the tile a movement target.
        enabled = false;
    }

    public void SetState(GameDataStructure data, bool enableJaw = true) {
        int id = data.elementTypeIndex;
        bool coin = data.coin;

        myCoin.gameObject.SetActive(coin);
        gotCoin = coin;

        myType = id;

        gameOver = false;
        drawn = false;
        backToNormal = false;
        enabled = false;
        trans.localPosition = defaultLocalPos;
        drawningLocalPos = defaultLocalPos;

        // Any running dip or sink coroutine from earlier use of this tile is cancelled, so a
        // reused tile starts idle.
        StopAllCoroutines();

        // An index outside the array, such as -1 from Hide, leaves every model inactive.
        for (int i = 0; i < boxTypes.Length; i++) {
            if (i == id) {
                boxTypes[i].SetActive(true);
            } else {
                if (boxTypes[i].activeSelf) {
                    boxTypes[i].SetActive(false);
                }
            }
        }

        if (myType == (int)BoxType.piranha) {
            piranha.StartAnim();
        }

        if (myType == (int)BoxType.movingForward) {
            movingForward.Enable();
        }

        if (myType == (int)BoxType.movingBackward) {
            movingBackward.Enable();
        }

        // Only the first crocodile type drives the jaw; passing enableJaw false disables the jaw
        // for this placement.
        if (myType == (int)BoxType.crocodile0) {
            if (enableJaw) {
                jaw.Enable();
            } else {
                jaw.Disable();
            }
        }
    }

    public void Hide() {
        GameDataStructure data = new GameDataStructure();
        data.coin = false;
        data.elementTypeIndex = -1;
        SetState(data);
    }

    public void JumpOn(bool playSnd = true) {
        if (playSnd) {
            // Delayed 0.27 s to match the landing; Invoke uses the method name, and PlaySnd stays
            // silent after game over.
            Invoke("PlaySnd", 0.27f);
        }

        StopAllCoroutines();

        // A negative type means there is no tile here, so landing ends the game at once.
        if (myType < 0) {
            GameScript.Instance.GameOverPopup();
        } else {
            if (drawnSpeed[myType] != 0 &&
                myType != (int)BoxType.movingForward &&//ruchome klocki nie zanurzaja sie
				myType != (int)BoxType.movingBackward) {

                // For example, wood (0.3) takes the dip coroutine, leaf and oldLeaf (1.25) start
                // sinking straight after 0.3 s, and stone and piranha (0) never move.
                if (drawnSpeed[myType] >= 1) {
                    StartCoroutine("FastDrawnCor");
                } else {
                    StartJumpOnCor();
                }
            }
        }
        if (gotCoin) {
            myCoin.Get();
        }
        if (myType == (int)BoxType.crocodile0) {
            jaw.JumpOn();
        }
        if (myType == (int)BoxType.piranha) {
            piranha.JumpOn();
        }
        if (myType == (int)BoxType.movingForward) {
            movingForward.JumpOn();
        }
        if (myType == (int)BoxType.movingBackward) {
            // A backward-moving tile ignores the landing while the game flags a small jump.
            if (!GameScript.Instance.ifSmallJumpThenDisableBackwardMovingBox) {
                movingBackward.JumpOn();
            }
        }
    }

    public void StartJumpOnCor() {
        StartCoroutine("JumpOnCor");
    }

    public void JumpOff() {
        StopAllCoroutines();
        // Eases back to the start at half the landing rate; Update disables itself on arrival.
        targetLocalPos = defaultLocalPos;
        backToNormal = true;
        drawn = false;
        if (myType == (int)BoxType.crocodile0) {
            jaw.JumpOff();
        }
        if (myType == (int)BoxType.piranha) {
            piranha.JumpOff();
        }
        if (myType == (int)BoxType.movingForward) {
            movingForward.JumpOff();
        }
        if (myType == (int)BoxType.movingBackward) {
            movingBackward.JumpOff();
        }
    }

    public void JumpOver() {
        if (myType == (int)BoxType.piranha) {
            piranha.JumpOver();
        }
    }

    IEnumerator JumpOnCor() {
        // After the landing delay the tile dips 0.4 below its sink start and rises back. Each leg
        // takes 0.2 - 0.15 × currentBoxDrawningSpeed seconds (0.2 s at speed 0, 0.05 s at speed 1)
        // before the steady sink begins.
        yield return new WaitForSeconds(0.3f);
        enabled = true;
        targetLocalPos = drawningLocalPos;
        targetLocalPos.y -= 0.4f;

        yield return new WaitForSeconds(0.2f - 0.15f * GameScript.Instance.currentBoxDrawningSpeed);
        targetLocalPos.y += 0.4f;

        yield return new WaitForSeconds(0.2f - 0.15f * GameScript.Instance.currentBoxDrawningSpeed);
        drawn = true;
    }

    public void PlaySnd() {
        if (GameScript.Instance.gameOver) {
            return;
        }

        // Any type without its own case, such as ice or the crocodile types, uses the wood sound.
        switch ((BoxType)myType) {
            case BoxType.leaf:
            case BoxType.oldLeaf:
                SoundManager.Instance.Play(SoundManager.Sound.landOnLeave);
                break;
            case BoxType.stone:
                SoundManager.Instance.Play(SoundManager.Sound.landOnRock);
                break;
            case BoxType.wood:
                SoundManager.Instance.Play(SoundManager.Sound.landOnWood);
                break;
            default:
                SoundManager.Instance.Play(SoundManager.Sound.landOnWood);
                break;
        }        
    }

    IEnumerator FastDrawnCor() {
        yield return new WaitForSeconds(0.3f);
        enabled = true;
        targetLocalPos = drawningLocalPos;
        drawn = true;
    }

    void Update() {
        if (drawn) {
            if (gameOver) {
                // After game over the tile falls at five times its base speed; before that, speed
                // is scaled by 1 + currentBoxDrawningSpeed, so wood at drawning speed 1 sinks 0.3
                // × 2 = 0.6 units per second.
                trans.Translate(0, -drawnSpeed[myType] * 5 * Time.deltaTime, 0);
            } else {
                trans.Translate(0, -drawnSpeed[myType] * Time.deltaTime * (1 + GameScript.Instance.currentBoxDrawningSpeed), 0);
            }

            if (!gameOver) {
                // The gameOver flag makes the popup fire only once, when the tile first crosses
                // world y -2.
                if (trans.position.y < -2.0f) {
                    gameOver = true;
                    GameScript.Instance.GameOverPopup();
                    return;
                }
            }

            // Below y -8 the sink stops, but Update itself stays enabled.
            if (trans.position.y < -8) {
                drawn = false;
            }
        } else {
            if (backToNormal) {
                // The return ease snaps and disables Update within 0.02 units; the dip ease below
                // keeps running until the coroutine sets drawn.
                trans.localPosition = Vector3.Lerp(trans.localPosition, targetLocalPos, Time.deltaTime * 2);
                if (Vector3.Distance(trans.localPosition, targetLocalPos) < 0.02f) {
                    trans.localPosition = targetLocalPos;
                    enabled = false;
                }
            } else {
                trans.localPosition = Vector3.Lerp(trans.localPosition, targetLocalPos, Time.deltaTime * 4 * (1 + GameScript.Instance.currentBoxDrawningSpeed));
            }             
        }
    }
}
