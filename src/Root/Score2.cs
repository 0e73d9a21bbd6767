namespace Root
{
	/// <summary>
	/// A player's scores on two boards shown together.
	/// </summary>
	public class Score2
	{
		/// <summary>
		/// Score on the first board.
		/// </summary>
		public int First;

		/// <summary>
		/// Score on the second board.
		/// </summary>
		public int Second;

		public Score2(int first, int second)
		{
			First = first;
			Second = second;
		}
	}
}
