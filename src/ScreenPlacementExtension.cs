using UnityEngine;

public static class ScreenPlacementExtension
{
    /// <summary>
    /// Positions a GameObject at a specific location on the screen. For 2D games
    /// where ortho size == half the height of the screen.
    /// </summary>
    /// <param name="target">The GameObject that will be placed.</param>
    /// <param name="position">See ScreenPosition (class).</param>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position)
    {
        // Camera.main is the camera tagged MainCamera. With no such camera it is null and
        // placement fails.
        DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
    }

    /// <summary>
    /// Positions a GameObject at a specific location on the screen.
    /// </summary>
    /// <param name="target">The GameObject that will be placed.</param>
    /// <param name="position">See ScreenPosition (class).</param>
    /// <param name="renderingCamera">The camera rendering the GameObject.</param>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
    }

    /// <summary>
    /// Positions a GameObject at a specific location on the screen. For 2D games
    /// where ortho size == half the height of the screen. An offset from the edge 
    /// of the screen can be provided.
    /// </summary>
    /// <param name="target">The GameObject that will be placed.</param>
    /// <param name="position">See ScreenPosition (class).</param>
    /// <param name="pixelsFromEdge">The offset from the edge of the screen.</param>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
    }

    /// <summary>
    /// Positions a GameObject at a specific location on the screen. An offset from the edge
    /// of the screen can be provided.
    /// </summary>
    /// <param name="target">The GameObject that will be placed.</param>
    /// <param name="position">See ScreenPosition (class).</param>
    /// <param name="pixelsFromEdge">The offset from the edge of the screen.</param>
    /// <param name="renderingCamera">The camera rendering the GameObject.</param>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
    }

    /// <summary>
    /// Positions a Transform at a specific location on the screen. For 2D games
    /// where ortho size == half the height of the screen.
    /// </summary>
    /// <param name="target">The Transform that will be placed.</param>
    /// <param name="position">See ScreenPosition (class).</param>
    public static void ScreenPlacement(this Transform target, ScreenPosition position)
    {
        DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
    }

    /// <summary>
    /// Positions a Transform at a specific location on the screen.
    /// </summary>
    /// <param name="target">The Transform that will be placed.</param>
    /// <param name="position">See ScreenPosition (class).</param>
    /// <param name="renderingCamera">The camera rendering the Transform.</param>
    public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
    }

    /// <summary>
    /// Positions a Transform at a specific location on the screen. For 2D games
    /// where ortho size == half the height of the screen. An offset from the edge 
    /// of the screen can be provided.
    /// </summary>
    /// <param name="target">The Transform that will be placed.</param>
    /// <param name="position">See ScreenPosition (class).</param>
    /// <param name="pixelsFromEdge">The offset from the edge of the screen.</param>
    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
    }

    /// <summary>
    /// Positions a Transform at a specific location on the screen. An offset from the edge
    /// of the screen can be provided.
    /// </summary>
    /// <param name="target">The Transform that will be placed.</param>
    /// <param name="position">See ScreenPosition (class).</param>
    /// <param name="pixelsFromEdge">The offset from the edge of the screen.</param>
    /// <param name="renderingCamera">The camera rendering the Transform.</param>
    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
    }

    /// <summary>
    /// Positions a Transform at a specific location on the screen.
    /// </summary>
    /// <param name="target">The Transform that will be placed.</param>
    /// <param name="position">See ScreenPosition (class).</param>
    /// <param name="pixelsFromEdge">The offset from the edge of the screen.</param>
    /// <param name="renderingCamera">The camera rendering the Transform.</param>
    private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        // An enum value not listed below leaves worldPos at zero, so the target moves to the world
        // origin.
        var worldPos = Vector3.zero;
        // Depth from the camera to the target's current plane, so the target keeps its own z. This
        // assumes the camera looks along +Z without rotation. For example, a camera at z -10 and a
        // target at z 0 give 10.
        var screenZDist = -renderingCamera.transform.position.z + target.position.z;
        // Offsets point inward from the named edge. On the left, x is added; on the right, x is
        // subtracted; in the middle, positive x moves right. On the top row, y is subtracted from
        // Screen.height.
        switch (position)
        {
            case ScreenPosition.UpperLeft:
                worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, screenZDist));
                break;
            case ScreenPosition.UpperMiddle:
                // Screen.width / 2 is integer division, so an odd width such as 1081 gives a
                // centre of 540.
                worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, screenZDist));
                break;
            case ScreenPosition.UpperRight:
                worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, screenZDist));
                break;
            case ScreenPosition.Left:
                // In the centre row, positive y moves the target below the vertical middle, the
                // same direction as on the top row.
                worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, screenZDist));
                break;
            case ScreenPosition.Middle:
                worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, screenZDist));
                break;
            case ScreenPosition.Right:
                worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, screenZDist));
                break;
            case ScreenPosition.LowerLeft:
                // The bottom row measures y up from the lower edge, so positive y still points
                // inward.
                worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, screenZDist));
                break;
            case ScreenPosition.LowerMiddle:
                worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, pixelsFromEdge.y, screenZDist));
                break;
            case ScreenPosition.LowerRight:
                worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, screenZDist));
                break;
        }
        // Only position is written; rotation and scale stay as they were.
        target.transform.position = worldPos;
    }
}
