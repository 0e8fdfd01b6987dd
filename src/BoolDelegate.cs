/*
 * Callback type that receives a single boolean value and returns nothing.
 */
using UnityEngine;

public delegate void BoolDelegate(bool b);
