/*
 * Callback type that receives an integer array and returns nothing.
 */
using UnityEngine;

public delegate void IntArrayDelegate(int[] nar);
