using UnityEngine;

/// <summary>
/// The id is a plain string; the type excludes neither null nor empty.
/// </summary>
public delegate void IAPDelegate(string app_id);
