/*
 * A test screen for full-screen promotional images. It starts the plugin manager and shows a
 * loading box with growing dots until the manager is ready, then offers two buttons that pick
 * promo 1 or 2. The chosen image is drawn full screen from a texture set picked by screen size in
 * Start, with a close button in the corner. Tapping anywhere else opens a store page by id and
 * hides the image one frame later.
 */
using System.Collections;
using UnityEngine;

public class CrossPromoDemo : MonoBehaviour {
    private int frames;

    public Texture cp1, cp2, cp1_phone4, cp2_phone4, cp1_phone5, cp2_phone5;
    public Texture redCross;

    bool showed;
    bool isCp1;

    bool iphone4;
    bool iphone5;

    GUISkin skin;

    private string dots = string.Empty;

	void Start () {
        PluginManager.StartPluginManager();
        // Loaded from a Resources path; it is applied only while a promo is drawn and reset to
        // null afterwards.
        skin = (GUISkin)Resources.Load("ValvitixRevMob/RevMobGUISkin");

        // Exactly 960x640 selects the phone4 textures, a width of 1024 or a height of 2048 selects
        // the default pair, and any other size selects the phone5 pair.
        if (Screen.width == 960 && Screen.height == 640) {
            iphone4 = true;
        } else if (Screen.width == 1024 || Screen.height == 2048) {
            Debug.Log("ipad");
        } else {
            iphone5 = true; 
        }
	}
	
	void OnGUI () {
        if (PluginManager.IsPluginManagerReady) {
            if (!showed) {
                if (GUI.Button(new Rect(Screen.width * 0.3f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.2f), "CROSS PROMO 1")) {
                    isCp1 = true;
                    showed = true;
                } else if (GUI.Button(new Rect(Screen.width * 0.5f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.2f), "CROSS PROMO 2")) {
                    isCp1 = false;
                    showed = true;
                }
            } else {
                GUI.skin = skin;
                if (iphone4) {
                    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), isCp1 ? cp1_phone4 : cp2_phone4);
                } else if (iphone5) {
                    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), isCp1 ? cp1_phone5 : cp2_phone5);
                } else {
                    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), isCp1 ? cp1 : cp2);
                }
                // Uses the screen width for both sides so the cross is square; the close button
                // below covers the same rect.
                GUI.DrawTexture(new Rect(Screen.width * 0.85f, Screen.height * 0.05f, Screen.width * 0.1f, Screen.width * 0.1f), redCross);

                // GUI.Button is checked in order, so the corner button takes the tap before the
                // full-screen button beneath it.
                if (GUI.Button(new Rect(Screen.width * 0.85f, Screen.height * 0.05f, Screen.width * 0.1f, Screen.width * 0.1f), string.Empty)) {
                    showed = false;
                } else if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty)) {
                    // On the phone layouts each promo has its own id; otherwise one id serves both
                    // promos.
                    if (iphone4 || iphone5) {
                        if (isCp1) {
                            PluginManager.DisplayAppInStore("835694752");
                        } else {
                            PluginManager.DisplayAppInStore("875820148");
                        }
                    } else {
                        PluginManager.DisplayAppInStore("917637275");
                    }
                    // Hiding waits until the end of the frame instead of clearing showed during
                    // this OnGUI pass.
                    StartCoroutine(WaitBefore());
                }
                GUI.skin = null;
            }
        } else {
            GUI.Box(new Rect(Screen.width * 0.4f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.2f), "LOADING" + dots);
            // Counts OnGUI calls, which can happen several times per frame, adding a dot every 11
            // calls and clearing the dots once there are more than 10.
            frames++;
            if (frames > 10) {
                frames = 0;
                dots += ".";
                if (dots.Length > 10) {
                    dots = string.Empty;
                }
            }
        }
	}

    private IEnumerator WaitBefore() {
        yield return new WaitForEndOfFrame();
        showed = false;
    }
}
