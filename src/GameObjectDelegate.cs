/*
 * Callback type that receives one GameObject and returns nothing.
 */
using UnityEngine;

public delegate void GameObjectDelegate(GameObject go);
