/*
 * On start, deactivates the objects listed for iOS, web player, standalone and Windows Phone, and
 * leaves the Android list untouched.
 */
using UnityEngine;

public class SceneArranger : MonoBehaviour
{

    // objects
    public GameObject[] onlyAndroidObjects;
    public GameObject[] onlyIosObjects;
    public GameObject[] onlyWindowsPhoneObjects;
    public GameObject[] onlyWebplayerObjects;
    public GameObject[] onlyStandaloneObjects;

    void Start()
    {
        SetStateOfObjects(onlyIosObjects, false);
        SetStateOfObjects(onlyWebplayerObjects, false);
        SetStateOfObjects(onlyStandaloneObjects, false);
        SetStateOfObjects(onlyWindowsPhoneObjects, false);
    }

    private void SetStateOfObjects(GameObject[] objs, bool state)
    {

        for (int i = 0; i < objs.Length; i++)
        {

            if (state == false)
            {
                // When deactivating, clears disableOnHide on any GuiAnim the object has, then
                // turns the object off directly through SetActive.
                GuiAnim guiAnim = objs[i].GetComponent<GuiAnim>();

                if (guiAnim && guiAnim.disableOnHide)
                    guiAnim.disableOnHide = false;
            }

            objs[i].SetActive(state);
        }

    }
}
