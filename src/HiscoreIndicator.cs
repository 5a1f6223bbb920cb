using UnityEngine;

/// <summary>
/// Marks on the track the tile where the run reaches the best score.
/// </summary>
public class HiscoreIndicator : MonoBehaviour
{
    /// <summary>
    /// Called when a run starts, with the player on tile 0. Tiles are 2.75 apart along z and the
    /// intro's 8 hops score nothing, so the best score is reached on tile best + 8. No best yet,
    /// no mark.
    /// </summary>
    public void Show(int best)
    {
        if (best <= 0)
        {
            Hide();
            return;
        }
        Vector3 pos = transform.position;
        pos.z = GameScript.Instance.playerParent.position.z + 2.75f * (best + 8);
        transform.position = pos;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
