/*
 * Popup button layouts: the yes-or-no choice is zero and the single OK is one.
 */
using UnityEngine;
public enum POPUP_TYPE { YESORNO, OK }
