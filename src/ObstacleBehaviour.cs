using UnityEngine;

/// <summary>
/// Put on each obstacle the level editor spawns: the editor, the obstacle's cell, its hit points
/// and its label object (null when it has none).
/// </summary>
public class ObstacleBehaviour : MonoBehaviour
{
    public LevelEditorController LevelEditor;
    public int Row;
    public int Column;
    public int HitPoint;
    public GameObject HitPointObj;
}
