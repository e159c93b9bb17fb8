using UnityEngine;

/// <summary>
/// Extension methods on cameras.
/// </summary>
public static class CameraExtension {

    /// <summary>
    /// The point of aRelativeCamera's world seen at the same place on screen as aPoint is seen by aCamera.
    /// </summary>
    public static Vector3 TranslatePointToCamera(this Camera aCamera, Vector3 aPoint, Camera aRelativeCamera) {
        Vector3 lViewportPoint = aCamera.WorldToViewportPoint(aPoint);
        return aRelativeCamera.ViewportToWorldPoint(lViewportPoint);
    }
}
