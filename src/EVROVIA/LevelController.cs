using UnityEngine;

namespace EVROVIA
{
    /// <summary>
    /// Holds the level the scene is showing; the level editor sets it when it spawns one.
    /// </summary>
    public class LevelController : MonoBehaviour
    {
        public LevelData CurrentLevel;
    }
}
