using UnityEngine;

/// <summary>
/// Ball settings and the state of the current shot's ball counts and skills, shared by the ball,
/// preview and obstacle controllers.
/// </summary>
[CreateAssetMenu(menuName = "Data/Ball")]
public class BallData : ScriptableObject {
    public GameObject Prefab;
    public float Radius = 0.1f;
    /// <summary>
    /// World units per second; SpeedX takes over once a shot has lasted 10 seconds.
    /// </summary>
    public float Speed = 12f;
    public float SpeedX = 24f;
    /// <summary>
    /// Simulation steps per second.
    /// </summary>
    public int FixedUpdateRate = 60;
    /// <summary>
    /// Steps between two balls leaving the launch point.
    /// </summary>
    public int TickDist2Balls = 4;
    public LayerMask CollideLayer;

    public int NumberBalls = 1;
    public int NumberBallsBonus;
    public int NumberBallsSkill;
    public int NumberBallLineDown;

    public bool IsActiveRaiseDamage;
    public bool IsOneBallDestroy;
    public bool IsLockShoot;
}
