using UnityEngine;

/// <summary>
/// Fitting obstacles to the board grid.
/// </summary>
public static class TransformHelper
{
    /// <summary>
    /// Scale that makes the sprite cover width x height cells with their gaps. A sprite turned a
    /// quarter (90 or 270 degrees) lies across, so its own width then covers the cells' height.
    /// </summary>
    public static Vector3 GetScaleSpriteFit(Sprite sprite, Vector2 gridSize, int width, int height, float space, float angleZ)
    {
        Vector2 size = GetSizeGridsFit(gridSize, width, height, space);
        float sizeWidth = size.x;
        float sizeHeight = size.y;

        int quarters = Mathf.RoundToInt(angleZ / 90f);
        if (quarters % 2 != 0)
        {
            sizeWidth = size.y;
            sizeHeight = size.x;
        }

        float scaleX = sizeWidth / sprite.bounds.size.x;
        float scaleY = sizeHeight / sprite.bounds.size.y;
        return new Vector3(scaleX, scaleY, 1);
    }

    /// <summary>
    /// World size of width x height cells with the gaps between them.
    /// </summary>
    public static Vector2 GetSizeGridsFit(Vector2 gridSize, int width, int height, float space)
    {
        float sizeWidth = width * gridSize.x + (width - 1) * space * gridSize.x;
        float sizeHeight = height * gridSize.y + (height - 1) * space * gridSize.y;
        return new Vector2(sizeWidth, sizeHeight);
    }

    public static void SetX(Transform trans, float x)
    {
        Vector3 pos = trans.position;
        pos.x = x;
        trans.position = pos;
    }
}
