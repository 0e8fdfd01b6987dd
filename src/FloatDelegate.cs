/*
 * Callback type that receives a single float value and returns nothing.
 */
using UnityEngine;

public delegate void FloatDelegate(float n);
