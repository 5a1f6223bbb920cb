/*
 * Counts Update calls during the 2 real-time seconds after the plugin manager reports ready, as a
 * rough frame-rate probe. The component stays disabled until the ready event, enables itself for
 * the window and disables itself again at the end, then logs the count. In debug builds or the
 * editor it also shows the count on screen for 5 seconds.
 */
using UnityEngine;

public class AndroidPerformanceCheck : MonoBehaviour {
    public exSpriteFont txt;
    int updatesCounter;
    float endUpdateCountingTime;

    void Start() {
        txt.gameObject.SetActive(false);
        updatesCounter = 0;
        this.enabled = false;
        Debug.LogWarning("_-_-_-_ AndroidPerformanceCheck: Start()");

        PluginManager.PluginManagerIsReadyEvent += PMIsReady;
    }

    void PMIsReady() {
        Debug.LogWarning("_-_-_-_ AndroidPerformanceCheck: PMIsReady()");
        // realtimeSinceStartup ignores timeScale, so the window is always 2 real seconds.
        endUpdateCountingTime = Time.realtimeSinceStartup + 2.0f;
        this.enabled = true;
    }

    void Update() {
        updatesCounter++;
        if (Time.realtimeSinceStartup > endUpdateCountingTime) {
            this.enabled = false;
            PerformanceTestingEnd();
        }
    }

    private void PerformanceTestingEnd() {
        if (Logger.DEBUG || Application.isEditor) {
            txt.gameObject.SetActive(true);
            txt.text = "updates counted\nduring 2 seconds\n" + updatesCounter;
            // Invoke finds DisableTxt by name, so that method must keep its name.
            Invoke("DisableTxt", 5.0f);
        }
        
        Debug.LogWarning("_-_-_-_ updates counted during 2 seconds: " + updatesCounter);
    }

    private void DisableTxt() {
        txt.gameObject.SetActive(false);
    }
}
