/*
 * Image encodings for gallery loads: PNG is zero and JPEG is one.
 */
using UnityEngine;


public enum IOSGalleryLoadImageFormat  {
		PNG = 0,
		JPEG = 1
	}
