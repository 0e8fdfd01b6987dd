/*
 * Callback type that receives a single int and returns nothing.
 */
using UnityEngine;

public delegate void IntDelegate(int n);
