/*
 * Fades a renderer's material between transparent black and 75% black using real time, so the fade
 * still runs when timeScale is zero. Anim starts a fade in either direction. Update runs only
 * while a fade is in progress, disables itself at the end and switches the renderer off after a
 * fade out.
 */
using UnityEngine;

public class BlackPlane : MonoBehaviour {

    private Renderer rend;
    private Material mat;
    private Color col0;
    private Color col1;
    private Color currentColor;
    private bool show;
    private float realDeltaTime;
    private float tmpRealTime;

    void Start() {
        rend = renderer;
        mat = rend.material;

        col0 = new Color(0, 0, 0, 0);
        col1 = new Color(0, 0, 0, 0.75f);

        mat.color = col0;
        rend.enabled = false;
        enabled = false;
    }

    public void Anim(bool _show) {
        show = _show;
        if (show) {
            rend.enabled = true;
        }
        // Resets the time baseline so the first Update step does not span the whole time since the
        // previous fade.
        tmpRealTime = Time.realtimeSinceStartup;
        enabled = true;
    }

    void Update() {
        realDeltaTime = Time.realtimeSinceStartup - tmpRealTime;
        tmpRealTime = Time.realtimeSinceStartup;

        if (show) {
            // Approaches the target at rate 4 per real second; it snaps to col1 at alpha 0.74
            // because Lerp never exactly reaches 0.75.
            currentColor = Color.Lerp(currentColor, col1, realDeltaTime * 4);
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
