using UnityEngine;

/// <summary>
/// Obstacle sprites by hit points: Sprites[i] is used up to MaxHitPoints[i] hit points, the last
/// sprite above every threshold.
/// </summary>
[CreateAssetMenu(menuName = "Data/Sprite Hit Point")]
public class SpriteHitPointData : ScriptableObject {
    public Sprite[] Sprites = new Sprite[0];
    public int[] MaxHitPoints = new int[0];

    public Sprite GetSprite(int hitPoint)
    {
        if (Sprites == null || Sprites.Length == 0)
        {
            return null;
        }

        int count = MaxHitPoints == null ? 0 : Mathf.Min(Sprites.Length, MaxHitPoints.Length);
        for (int i = 0; i < count; i++)
        {
            if (hitPoint <= MaxHitPoints[i])
            {
                return Sprites[i];
            }
        }
        return Sprites[Sprites.Length - 1];
    }
}
