/*
 * Extension methods that snap a GameObject or Transform to one of nine screen anchors. Every
 * overload forwards to DoScreenPlacement and fills in a zero pixel offset and Camera.main where
 * none is given. The private routine converts a screen pixel point at the target's depth into
 * world space and writes it to the transform position.
 */
using UnityEngine;
public static class ScreenPlacementExtension
{
    public static void ScreenPlacement(this GameObject target, ScreenPosition position)
    {
        target.transform.DoScreenPlacement(position, Vector2.zero, Camera.main);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera)
    {
        target.transform.DoScreenPlacement(position, Vector2.zero, renderingCamera);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        target.transform.DoScreenPlacement(position, pixelsFromEdge, Camera.main);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        target.transform.DoScreenPlacement(position, pixelsFromEdge, renderingCamera);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position)
    {
        target.transform.DoScreenPlacement(position, Vector2.zero, Camera.main);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera)
    {
        target.transform.DoScreenPlacement(position, Vector2.zero, renderingCamera);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        target.transform.DoScreenPlacement(position, pixelsFromEdge, Camera.main);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        target.transform.DoScreenPlacement(position, pixelsFromEdge, renderingCamera);
    }
    
    private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        // Any ScreenPosition not handled in the switch leaves this at zero, so the object is moved
        // to the world origin.
        var targetPos = Vector3.zero;
        // ScreenToWorldPoint reads z as the distance in front of the camera. For example, a camera
        // at z -10 and a target at z 0 give 10.
        var distance = -renderingCamera.transform.position.z + target.position.z;

        // Offsets push inward from the named edge: x is added from the left edge and subtracted
        // from the right, and y is subtracted from the top. In the middle row y moves down from
        // center, and in the middle column x moves right. Screen.width / 2 is integer division, so
        // 1081 pixels gives a center of 540.
        switch (position)
        {
            case ScreenPosition.UpperLeft:
                targetPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distance));
                break;
            case ScreenPosition.UpperMiddle:
                targetPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distance));
                break;
            case ScreenPosition.UpperRight:
                targetPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distance));
                break;
            case ScreenPosition.Left:
                targetPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, (Screen.height/2) - pixelsFromEdge.y, distance));
                break;
            case ScreenPosition.Middle:
                targetPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, (Screen.height / 2) - pixelsFromEdge.y, distance));
                break;
            case ScreenPosition.Right:
                targetPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, (Screen.height / 2) - pixelsFromEdge.y, distance));
                break;
            case ScreenPosition.LowerLeft:
                // Screen pixel coordinates start at the lower-left corner, so the lower anchors
                // use the y offset directly.
                targetPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, distance));
                break;
            case ScreenPosition.LowerMiddle:
                targetPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, pixelsFromEdge.y, distance));
                break;
            case ScreenPosition.LowerRight:
                targetPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, distance));
                break;
        }

        target.transform.position = targetPos;
    }
}
