namespace EVROVIA
{
	/// <summary>
	/// Marks an obstacle that never moves down. Unless IsGoThrough is set, the obstacles resting on
	/// it stay in place too.
	/// </summary>
	public class StaticObsComponent
	{
		public bool IsGoThrough;

		public StaticObsComponent(bool isGoThrough)
		{
			IsGoThrough = isGoThrough;
		}
	}
}
