/*
 * Picks one visual variant for a scenery slot by activating one child of sceneryTypes, adding a
 * random quarter-turn and a random offset of up to one unit. SetRandom derives a zone from the
 * parent's local z and draws candidate types for that zone until allowMask permits the type for
 * the given style. It then calls SetState; for the summer style, slots whose parent z is above
 * zero are emptied instead.
 */
using UnityEngine;

public class Scenery : MonoBehaviour
{
    Transform _trans;
    public Transform trans
    {
        get
        {
            // Caches transform on first access, so Awake and later calls share one lookup.
            if (_trans == null)
                _trans = transform;
            return _trans;
        }
    }

    public enum SceneryType
    {
        tree_spring = 0,
        tree_summer,
        tree_autumn,
        tree_winter,
        grass,
        stone1,
        stone2,
        stone3,
        oldGrass,
        snow,
        LENGTH
    }

    /// <summary>
    /// Rows follow SceneryType order and columns are indexed by (int)style, so styles must cast to
    /// 0 through 3.
    /// </summary>
    private bool[,] allowMask = new bool[10, 4]{
		{true, false, false, false},	// tree1
		{false, true, false, false},	// tree2
		{false, false, true, false},	// tree3
		{false, false, false, true},	// tree4
		{true, false, false, false},	// grass
		{true, true, true, true},	// stone
		{true, true, true, true},	// stone2
		{true, true, true, true},	// stone3
		{false, false, true, false},	// oldGrass
		{false, false, false, true}		// snow
	};

    Vector3 defaultLocalPos;
    Vector3 targetLocalPos;

    public GameObject[] sceneryTypes;
    
    bool drawn, backToNormal;

    void Awake()
    {
        defaultLocalPos = trans.localPosition;

        // при появлении - выключаем
        enabled = false;
    }

    public void SetState(int type)
    {
        // Example: 13 wraps to 3. A negative value such as -1 stays -1 in C#, matches no index and
        // turns every child off.
        type = (type % (int)SceneryType.LENGTH);

        for (int i = 0; i < sceneryTypes.Length; i++)
        {
            if (i == type)
            {
                sceneryTypes[i].SetActive(true);
            }
            else
            {
                // Only active children are switched off, which skips redundant SetActive calls.
                if (sceneryTypes[i].activeSelf)
                    sceneryTypes[i].SetActive(false);
            }
        }

        // Integer Random.Range excludes its max, so this adds 0, 90, 180 or 270 degrees to the
        // current rotation, and the turns add up across calls.
        trans.Rotate(new Vector3(0.0F, Random.Range(0, 4) * 90.0F, 0.0F));

        // Offsets of -1, 0 or 1 on x and z from the position stored in Awake.
        trans.localPosition = defaultLocalPos + new Vector3(Random.Range(-1, 2), 0.0F, Random.Range(-1, 2));
    }

    public void SetRandom(Element.Style style)
    {
        bool border = false;
        bool inside = false;

        // Zones by parent z: below 0 is inside, above 10 is border, and 0 to 10 is neither.
        if (trans.parent.localPosition.z < 0.0F)
        {
            inside = true;
        }
        else if (trans.parent.localPosition.z < 0.0F ||
                 trans.parent.localPosition.z > 10.0F)
        {
            border = true;
        }

        if (style == Element.Style.summer)
        {
            if (trans.parent.localPosition.z > 0.0F)
            {
                // -1 matches no child, so this slot shows nothing.
                SetState(-1);
                return;
            }
        }

        int iter = 0;
        int typeID = 0;
        do
        {
            // Caps the rejection loop: after 10000 draws it logs and keeps the last typeID, even
            // if the mask forbids it.
            if (iter++ > 10000)
            {
                Debug.LogError("wd exp");
                break;
            }

            // 0 1 2 3 - tree
            // 4 - grass
            // 5 6 7 - stone
            // 8 - oldgrass
            // 9 - snow
            if (inside)
            {
                // Inside draws only trees, 0 to 3; with the mask, that leaves just the tree whose
                // column matches the style.
                typeID = Random.Range(0, 4);
            }
            else if (border)
            {
                // Border draws any type, while the middle zone below draws only types 4 to 9,
                // which excludes trees.
                typeID = Random.Range(0, (int)SceneryType.LENGTH);
            }
            else
            {
                typeID = Random.Range(4, (int)SceneryType.LENGTH);
            }

        } while (allowMask[typeID, (int)style] != true);

        SetState(typeID);
    }
}
