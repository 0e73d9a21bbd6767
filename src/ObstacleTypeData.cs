using System;
using UnityEngine;
using EVROVIA;

/// <summary>
/// One kind of obstacle: its prefab, its size in cells, and the parts it carries. The Id range
/// picks its groups in ClassicController (below 100 normal, 100s laser, 200s explosive, 300s
/// generic, 400s add-ball, 500s direction change).
/// </summary>
[CreateAssetMenu(menuName = "Data/Obstacle Type")]
public class ObstacleTypeData : ScriptableObject {
    public int Id;
    public GameObject Prefab;
    public int Width = 1;
    public int Height = 1;

    public HitPointPart HitPoint = new HitPointPart();
    public ShadowPart Shadow = new ShadowPart();
    public LaserPart Laser = new LaserPart();
    public ExplosePart Explose = new ExplosePart();
    public RotatePart Rotate = new RotatePart();
    public StaticObstaclePart StaticObstacle = new StaticObstaclePart();
    public AddBallPart AddBall = new AddBallPart();
    public ChangeDirectPart ChangeDirect = new ChangeDirectPart();
    public SoundPart Sound = new SoundPart();

    /// <summary>
    /// Hit points shown by a label (HpPrefab) and by the sprite for the value (SpriteHp).
    /// </summary>
    [Serializable]
    public class HitPointPart {
        public bool IsContain;
        public GameObject HpPrefab;
        public SpriteHitPointData SpriteHp;
    }

    /// <summary>
    /// The prefab's second child is its shadow.
    /// </summary>
    [Serializable]
    public class ShadowPart {
        public bool IsContain;
    }

    [Serializable]
    public class LaserPart {
        public bool IsContain;
        public LaserType Type;
        public bool IsRaiseHP;
    }

    /// <summary>
    /// PrefabLine is cloned for each line (Vertical, Horizontal, Both); PrefabArea for Around.
    /// </summary>
    [Serializable]
    public class ExplosePart {
        public bool IsContain;
        public LaserType Type;
        public Transform PrefabLine;
        public GameObject PrefabArea;
    }

    [Serializable]
    public class RotatePart {
        public bool IsContain;
        public bool IsClockwise;
        public float Speed;
    }

    /// <summary>
    /// An obstacle that never moves down; unless IsGoThrough, what rests on it stays too.
    /// </summary>
    [Serializable]
    public class StaticObstaclePart {
        public bool IsContain;
        public bool IsGoThrough;
    }

    /// <summary>
    /// BallPrefab is the ball shown flying down when the item is collected.
    /// </summary>
    [Serializable]
    public class AddBallPart {
        public bool IsContain;
        public GameObject BallPrefab;
    }

    /// <summary>
    /// A ball touching it leaves with y = AngleY and an x between the cosines of AngleMin and
    /// AngleMax (degrees).
    /// </summary>
    [Serializable]
    public class ChangeDirectPart {
        public bool IsContain;
        public float AngleMin;
        public float AngleMax;
        public float AngleY;
    }

    [Serializable]
    public class SoundPart {
        public bool IsContain;
        public AudioClip Audio;
    }
}
