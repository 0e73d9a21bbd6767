/*
 * Named value sets for leaderboard scope, laser directions, game modes, reward and skill kinds,
 * and a few popup and test states, each numbered from 0 in declaration order.
 */
namespace EVROVIA
{
    public enum HumblePlace
    {
        Popup,
        Shop
    }

    public enum LBType
    {
        World,
        Friend
    }

    public enum LaserType
    {
        Vertical,
        Horizontal,
        Both,
        Around
    }

    public enum Mode
    {
        Classic,
        Level,
        OneHundred,
        Practice
    }

    public enum PopupShopObjRaise
    {
        NoAction,
        Playing,
        Continue
    }

    public enum RewardLoadedTest
    {
        None,
        Loaded,
        NotLoaded
    }

    public enum RewardType
    {
        Ruby,
        Lightning,
        Undo,
        AddBall,
        Multi,
        RaiseDam,
        RemoveCol,
        Destroyer
    }

    /// <summary>
    /// The order differs from RewardType, so Multi is 2 here but 4 there. Map between the two by
    /// name, not by integer.
    /// </summary>
    public enum SkillType
    {
        Lightning,
        RaiseDam,
        Multi,
        OneCol,
        OneBall,
        Undo
    }
}
