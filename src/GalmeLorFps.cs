/*
 * An on-screen frame-rate readout showing the current fps plus the minimum, maximum and average
 * over about the last second. Each frame's fps is stored in a 200-slot buffer where every sample
 * stays valid for one second. Expired slots are zeroed and left out of the statistics.
 */
using UnityEngine;

public class GalmeLorFps : MonoBehaviour {
    private const int BUFOR_LENGTH = 200;

    public TextMesh txt;

    private float fps;
    private float minFps;
    private float maxFps;
    private float averageFps;

    private int averageFpsCounter;

    private float[] fpsVals = new float[BUFOR_LENGTH];
    private float[] fpsValsValidityTime = new float[BUFOR_LENGTH];

    private bool enterFps;
    private string parseParam = "F1";
    private int targetFps;
    private int targetFpsIndex;
    private int[] targetFpsValues = new int[] { 15, 20, 25, 30, 45, 60 };

    void Start() {
        // Sets a 60 fps target.
        Application.targetFrameRate = 60;
        targetFps = Application.targetFrameRate;
        targetFpsIndex = 0;

        txt = GetComponent<TextMesh>();

        for (int i = 0; i < BUFOR_LENGTH; i++) {
            // -1 marks every slot as expired, so the first frame can claim slot 0.
            fpsValsValidityTime[i] = -1;
        }
    }

    void Update() {
        enterFps = true;

        // The current frame's fps; for example, a 0.02 s frame gives 50.
        fps = 1.0f / Time.deltaTime;
        minFps = float.MaxValue;
        maxFps = float.MinValue;
        averageFps = 0;
        averageFpsCounter = 0;

        for (int i = 0; i < BUFOR_LENGTH; i++) {
            // The new sample goes only into the first expired slot, and any later expired slots
            // are cleared to 0. If all 200 slots are still valid, this frame is not recorded.
            if (enterFps) {
                if (fpsValsValidityTime[i] < Time.time) {
                    fpsValsValidityTime[i] = Time.time + 1.0f;
                    fpsVals[i] = fps;
                    enterFps = false;
                }
            } else {
                if (fpsValsValidityTime[i] < Time.time) {
                    fpsVals[i] = 0;
                }
            }

            // Zero marks an empty slot, so min, max and average use only non-zero slots.
            if (fpsVals[i] != 0) {
                averageFps += fpsVals[i];
                averageFpsCounter++;
                if (minFps > fpsVals[i]) { minFps = fpsVals[i]; }
                if (maxFps < fpsVals[i]) { maxFps = fpsVals[i]; }
            }
        }

        txt.text = "FPS: " + fps.ToString(parseParam) + "\n" +
        "COUNTED FPS: " + averageFpsCounter.ToString() + "\n" +
        "AVERAGE FPS: " + (averageFps / averageFpsCounter).ToString(parseParam) + "\n" +
        "MIN FPS: " + minFps.ToString(parseParam) + "\n" +
        "MAX FPS: " + maxFps.ToString(parseParam);
    }
}
