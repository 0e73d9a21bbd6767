// Stand-in for the Appodeal ads SDK: no ad network here, a rewarded video is "loaded" when set so.
namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public const int REWARDED_VIDEO = 128;

		/// <summary>
		/// Whether a rewarded video counts as loaded; only a test or the host sets it.
		/// </summary>
		public static bool StandInRewardLoaded;

		/// <summary>
		/// True when the asked types include the rewarded video and one is loaded.
		/// </summary>
		public static bool isLoaded(int adTypes)
		{
			return (adTypes & REWARDED_VIDEO) != 0 && StandInRewardLoaded;
		}
	}
}
