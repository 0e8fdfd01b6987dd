/*
 * Callback type that takes one object and returns nothing, with the same shape as ObjectDelegate.
 */
using UnityEngine;

public delegate void SimpleDelegate(object p);
