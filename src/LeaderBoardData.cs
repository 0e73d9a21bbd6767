/*
 * Unity asset storing four leaderboard string fields and an LBUserUI prefab reference.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Services/LeaderBoard")]
public class LeaderBoardData : ScriptableObject {
    public string balls100Score;
    public string levelBest;
    public string levelStar;
    public string classicTurn;
    public LBUserUI prefabUserUI;
}
