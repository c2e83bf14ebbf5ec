/*
 * Capture size options for a camera shot: thumbnail or full-size photo.
 */
using UnityEngine;


public enum AN_CameraCaptureType {	
	Thumbnail 	 = 0,
	FullSizePhoto  = 1
}
