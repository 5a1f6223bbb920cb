/*
 * Tints a shop model to show whether it is available. Init runs once and records each material
 * that has a _Color property on active child mesh renderers, with its original color, in two
 * index-aligned lists. SetState then restores those colors or darkened grayscale ones, either at
 * once or through the ColorAnim coroutine, and SetComingSoon paints them all black. Both public
 * methods call Init lazily, which also plays the defaultPos clip on the first child Animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopCharacter : MonoBehaviour
{

    List<Material> matList;
    List<Color> colList;

    public Color disableColor=new Color(0.5f,0.5f,0.5f,1);
    bool initialized = false;

    void Init()
    {
        initialized = true;
        matList = new List<Material>();
        colList = new List<Color>();

        // The search includes inactive children, but only renderers whose own object is active are
        // kept.
        foreach (MeshRenderer rend in GetComponentsInChildren<MeshRenderer>(true))
            if (rend.gameObject.activeSelf)
            {
                for (int i = 0; i < rend.materials.Length; i++)
                {
                    Material m = rend.materials[i];
                    if (m.HasProperty("_Color"))
                    {
                        matList.Add(m);
                        colList.Add(m.color);
                    }
                }
            }
        var anim = transform.GetComponentInChildren<Animation>();
        anim.Play("defaultPos");
    }

    public void SetState(bool state, bool showAnim = false)
    {
        if (!initialized)
            Init();
        if (state)
        {
            if (showAnim)
                StartCoroutine(ColorAnim(colList.ToArray()));
            else
            {
                for (int i = 0; i < matList.Count; i++)
                {
                    matList[i].color = colList[i];
                }
            }
        }
        else
        {
            if (showAnim)
            {
                Color[] col = new Color[colList.Count];
                for (int i = 0; i < col.Length; i++)
                     {
                    col[i] = GetGrayscaleColor(colList[i]);
                }

                StartCoroutine(ColorAnim(col));             
            }
            else
            {
                for (int i = 0; i < matList.Count; i++)
                {
                    matList[i].color = GetGrayscaleColor(colList[i]);
                }
            }
        }
    }

    public void SetComingSoon()
    {
        if (!initialized)
            Init();
        for (int i = 0; i < matList.Count; i++)
        {
            matList[i].color = Color.black;
        }
    }

    IEnumerator ColorAnim(Color[] toColor)
    {
        float tmp = 0;
        // Lerps each color toward its target by a factor that grows by fixedDeltaTime per physics
        // step until it reaches 1, then snaps to the exact targets.
        do
        {
            for (int i = 0; i < matList.Count; i++)
            {
                matList[i].color = Color.Lerp(matList[i].color, toColor[i], tmp);
            }
            tmp += Time.fixedDeltaTime ;
            yield return new WaitForFixedUpdate();
        } while (tmp < 1);

        for (int i = 0; i < matList.Count; i++)
        {
            matList[i].color = toColor[i];
        }
    }

    Color GetGrayscaleColor(Color originalColor)
    {
        // Weights the channels by 0.3, 0.59 and 0.11, then scales by 0.33, so white becomes 0.33
        // gray and pure red 0.099.
        float meanColorValue = (originalColor.r * 0.3f) + (originalColor.g * 0.59f) + (originalColor.b * 0.11f);
        meanColorValue *= 0.33f;
        return new Color(meanColorValue, meanColorValue,meanColorValue);
    }
}
