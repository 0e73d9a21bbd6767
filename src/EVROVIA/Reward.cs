namespace EVROVIA
{
    /// <summary>
    /// An amount of one reward type, as the reward pop-ups show it.
    /// </summary>
    [System.Serializable]
    public class Reward
    {
        public RewardType type;
        public int Amount;
    }
}
