using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the run as a ghost string, one "milliseconds,distance" entry per change of the
/// player's tile joined by ';', and replays an opponent's string on the ghost character.
/// </summary>
public class GhostsManager : MonoBehaviour
{
    public Player ghost;
    public Label ghostNameTxt;

    private List<int[]> recordedHops = new List<int[]>();
    private List<int[]> playedHops = new List<int[]>();
    private bool recording;
    private bool playing;
    private float recordStartTime;
    private float playStartTime;
    private int lastDistance;
    private int playIndex;
    private int ghostDistance;
    private Vector3 ghostStartPos;
    private Vector3 ghostTargetPos;

    void Awake()
    {
        ghost.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called as a run starts, before GameScript resets the distance to 0.
    /// </summary>
    public void StartRecording()
    {
        recordedHops.Clear();
        recordStartTime = Time.time;
        lastDistance = 0;
        recording = true;
    }

    /// <summary>
    /// Replays PluginsBinding.currentAdditionalData on the same seed's track, with the opponent's
    /// character (primary data "seed;character") and name.
    /// </summary>
    public void StartPlaying()
    {
        playedHops.Clear();
        string data = PluginsBinding.Instance.currentAdditionalData;
        if (!string.IsNullOrEmpty(data))
        {
            foreach (string entry in data.Split(';'))
            {
                string[] parts = entry.Split(',');
                int ms, distance;
                if (parts.Length == 2 && int.TryParse(parts[0], out ms) && int.TryParse(parts[1], out distance))
                {
                    playedHops.Add(new int[] { ms, distance });
                }
            }
        }
        if (playedHops.Count == 0)
        {
            return;
        }

        ghost.gameObject.SetActive(true);
        int character = PluginsBinding.Instance.currentRivalPlayerId;
        if (character >= 0 && character < (int)Player.Hero.RANDOM_HERO)
        {
            ghost.EnableHero((Player.Hero)character);
        }
        else
        {
            ghost.RandomHero();
        }
        ghostNameTxt.text = PluginsBinding.Instance.currentGhostName;

        ghostStartPos = GameScript.Instance.playerParent.position;
        ghostTargetPos = ghostStartPos;
        ghost.transform.position = ghostStartPos;
        ghostDistance = 0;
        playIndex = 0;
        playStartTime = Time.time;
        playing = true;
    }

    public void StopGhosts()
    {
        recording = false;
        playing = false;
        ghost.gameObject.SetActive(false);
    }

    public string GetGhostString()
    {
        string[] entries = new string[recordedHops.Count];
        for (int i = 0; i < entries.Length; i++)
        {
            entries[i] = recordedHops[i][0] + "," + recordedHops[i][1];
        }
        return string.Join(";", entries);
    }

    /// <summary>
    /// The editor has no opponent: the run's seed and ghost are printed for testing.
    /// </summary>
    public void EditorEndGame()
    {
        Debug.Log("ghost: seed = " + GameScript.Instance.gameSeed + ", ghost = " + GetGhostString());
    }

    void Update()
    {
        if (recording && GameScript.Instance.currentDistance != lastDistance)
        {
            lastDistance = GameScript.Instance.currentDistance;
            recordedHops.Add(new int[] { (int)((Time.time - recordStartTime) * 1000), lastDistance });
        }

        if (!playing)
        {
            return;
        }

        // Hops whose time has come move the ghost's target; 2.75 units per tile as the track.
        float ms = (Time.time - playStartTime) * 1000;
        while (playIndex < playedHops.Count && playedHops[playIndex][0] <= ms)
        {
            int distance = playedHops[playIndex++][1];
            if (distance - ghostDistance == 2)
            {
                ghost.PlayHighJumpAnim();
            }
            else if (distance > ghostDistance)
            {
                ghost.PlayJumpAnim();
            }
            ghostDistance = distance;
            ghostTargetPos = ghostStartPos + new Vector3(0, 0, 2.75f * distance);
        }
        ghost.transform.position = Vector3.Lerp(ghost.transform.position, ghostTargetPos, GameScript.Instance.speed * Time.deltaTime);
    }
}
