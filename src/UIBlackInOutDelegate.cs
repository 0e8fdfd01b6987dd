using UnityEngine;

/// <summary>
/// Passes the fade that finished, so a handler can detach itself or chain the next step.
/// </summary>
public delegate void UIBlackInOutDelegate(UIBlackInOut sender);
