using UnityEngine;

/// <summary>
/// The ball prefabs and the skins the shop sells; currentSprite is the chosen skin.
/// </summary>
[CreateAssetMenu(menuName = "Data/Balls Prefab")]
public class BallsPrefabData : ScriptableObject {
    public GameObject ballPrefab;
    public GameObject ballPreviewPrefab;
    public Sprite[] ballSprites;
    public Sprite currentSprite;
}
