using UnityEngine;

/// <summary>
/// Settings of the dotted aiming preview.
/// </summary>
[CreateAssetMenu(menuName = "Data/Ball Line Preview")]
public class BallLinePreviewData : ScriptableObject {
    public GameObject Prefab;
    /// <summary>
    /// Dots per aim line.
    /// </summary>
    public int NumberBalls = 20;
    public float Distance2Balls = 0.3f;
    /// <summary>
    /// Dots still drawn after the first bounce.
    /// </summary>
    public int BallsAfterReflect = 5;
    /// <summary>
    /// Smallest angle in degrees between the aim and the horizontal.
    /// </summary>
    public float AngleMin = 10f;
    /// <summary>
    /// Angle in degrees between the two lines of a multi-shot.
    /// </summary>
    public float AngleMultiShot = 10f;
    public bool IsRandomStartPos;
    public bool IsCollideAll;
    public LayerMask CollideLayerAll;
    public LayerMask CollideLayerWall;
    public LayerMask CollideNothing;
}
