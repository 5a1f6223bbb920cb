/*
 * Chooses between a thumbnail and a full-size photo for a camera capture.
 */
using UnityEngine;

public enum AN_CameraCaptureType {
	Thumbnail,
	FullSizePhoto,
}
