/*
 * Callback type that receives any object and returns nothing.
 */
using UnityEngine;

public delegate void ObjectDelegate(object o);
