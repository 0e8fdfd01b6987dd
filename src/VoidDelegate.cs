using UnityEngine;

/// <summary>
/// Takes nothing and returns nothing; invoking with no handler attached throws, so callers check for null first.
/// </summary>
public delegate void VoidDelegate();
