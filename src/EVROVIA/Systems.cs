/*
 * Each system exists once, as a static field built on first use of Systems, so every caller shares
 * the same leaderboard rows, grid settings and tutorial flags.
 */
namespace EVROVIA
{
	/// <summary>
	/// The shared systems that work on the Components maps.
	/// </summary>
	public static class Systems
	{
		public static HitPointSystem HitPoint = new HitPointSystem();
		public static ObsPosSystem ObsPos = new ObsPosSystem();
		public static TweenSystem Tweens = new TweenSystem();
		public static IdleEffectSystem IdleEffect = new IdleEffectSystem();
		public static DisableSystem Disable = new DisableSystem();
		public static RenderSystem Render = new RenderSystem();
		/// <summary>
		/// TutorialController stores itself in this instance's controller field when its behaviour
		/// starts.
		/// </summary>
		public static TutorialSystem Tutorial = new TutorialSystem();
		public static LeaderBoardSystem LeaderBoard = new LeaderBoardSystem();
	}
}
