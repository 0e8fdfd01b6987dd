/*
 * Camera image formats and dialog outcomes. Here JPG is zero and PNG is one, the reverse of the
 * iOS format enum.
 */
using UnityEngine;

public enum AndroidCameraImageFormat  {
		JPG = 0,
		PNG = 1
	}

public enum AndroidDialogResult{

		YES  	= 0,
		NO 		= 1,
		RATED  	= 2,
		REMIND 	= 3,
		DECLINED = 4,
        CLOSED = 5
	}
