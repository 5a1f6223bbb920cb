/*
 * On each enable, sets the first child's height scale to a random 0.8 to 1.3, in steps of 0.1, and
 * keeps its x and z scale.
 */
using UnityEngine;

public class RandomTree : MonoBehaviour
{
    Transform topTreePart;

    void Awake()
    {
        topTreePart = transform.GetChild(0);
    }

	void OnEnable ()
	{
        Vector3 scale = topTreePart.localScale;
        scale.y = Random.Range(8, 14) * 0.1F;
        topTreePart.localScale = scale;
	}
}
