using UnityEngine;

/// <summary>
/// Only the Collider is passed; hit point and normal are not available to handlers.
/// </summary>
public delegate void RaycastHitDelegate(Collider col);
