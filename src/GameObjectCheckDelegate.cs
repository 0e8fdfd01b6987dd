/*
 * Predicate type that tests a GameObject and returns true or false.
 */
using UnityEngine;

public delegate bool GameObjectCheckDelegate(GameObject go);
