using UnityEngine;

/// <summary>
/// Sizes read from the main camera.
/// </summary>
public static class CameraHelper
{
    /// <summary>
    /// Half the visible world width of the main (orthographic) camera.
    /// </summary>
    public static float MainCamHalfWidth
    {
        get
        {
            Camera cam = Camera.main;
            return cam.orthographicSize * cam.aspect;
        }
    }
}
