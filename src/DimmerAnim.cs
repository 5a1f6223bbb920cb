/*
 * A singleton fader for a full-screen renderer. Show fades its material from transparent to
 * enableColor and Hide fades it back, using real time so the fade runs while timeScale is zero.
 * Update is enabled only during a fade and switches the renderer off when a fade out finishes.
 */
using UnityEngine;

public class DimmerAnim : MonoBehaviour {

    private Renderer rend;
    private Material mat;
    private Color col0;
    private Color col1;
    private Color currentColor;
    private bool show;
    private float realDeltaTime;
    private float tmpRealTime;

    public Color enableColor = Color.white;

   	private static DimmerAnim instance = null;

    public static DimmerAnim Instance { 
		get{ 
			if (instance == null){
				// Finds the scene's instance on first use; if there is none it logs an error and
				// returns null.
				instance = FindObjectOfType(typeof(DimmerAnim)) as DimmerAnim;
				if(instance == null){
					Debug.LogError("DimmerAnim instance not found.");
				}
			}
			return instance;
		}
	}

    void Start() {
        rend = renderer;
        mat = rend.material;

        // The hidden colour is enableColor with zero alpha, and the shown colour keeps
        // enableColor's own alpha.
        col0 = enableColor;
        col0.a = 0;

        col1 = enableColor;

        mat.color = col0;
        rend.enabled = false;
        enabled = false;
    }

    public void Show () {
        Anim(true);
	}

    public void Hide() {
        Anim(false);
	}

    private void Anim(bool _show) {
        show = _show;
        if (show) {
            rend.enabled = true;
        }
        // Resets the real-time baseline so the first step does not span the time since the last
        // fade.
        tmpRealTime = Time.realtimeSinceStartup;
        enabled = true;
    }

    void Update() {
        realDeltaTime = Time.realtimeSinceStartup - tmpRealTime;
        tmpRealTime = Time.realtimeSinceStartup;

        if (show) {
            currentColor = Color.Lerp(currentColor, col1, realDeltaTime * 4);
        	// Lerp only approaches its target, so the fade in snaps to col1 once alpha passes
        	// 0.74; for the default white, that is short of alpha 1.
        	if(currentColor.a > 0.74f){
        		currentColor = col1;
                enabled = false;
        	}
        } else {
            currentColor = Color.Lerp(currentColor, col0, realDeltaTime * 4);
        	if(currentColor.a < 0.01f){
        		currentColor = col0;
                rend.enabled = false;
                enabled = false;
        	}
        }
        mat.color = currentColor;
    }
}
