namespace EVROVIA
{
	using UnityEngine;
	using Root;

	/// <summary>
	/// State of the first-shot tutorial and of the aiming hand hint. The done flags are kept as
	/// "1" under TUTORIAL_KEY and TUTORIAL_HAND_KEY in the data service DataController hands in.
	/// </summary>
	public class TutorialSystem
	{
		public const string TUTORIAL_KEY = "TutorialDone";
		public const string TUTORIAL_HAND_KEY = "TutorialHandDone";
		const string DONE = "1";

		/// <summary>
		/// Launch point of the turn, set by the aiming preview.
		/// </summary>
		public Vector3 startShootPos;

		/// <summary>
		/// The scene's tutorial behaviour; it registers itself when it starts.
		/// </summary>
		public TutorialController controller;

		IDataService m_Data;
		bool m_IsDone;
		bool m_IsDoneHand;

		/// <summary>
		/// Loads the done flags. A first level that already has a star counts as both done.
		/// </summary>
		public void CheckIsDone(IDataService data, bool firstLevelStarred)
		{
			m_Data = data;
			m_IsDone = firstLevelStarred || IsSaved(TUTORIAL_KEY);
			m_IsDoneHand = firstLevelStarred || IsSaved(TUTORIAL_HAND_KEY);
		}

		/// <summary>
		/// A scene without a tutorial behaviour has nothing to teach, so it counts as done.
		/// </summary>
		public bool IsDoneTutorial()
		{
			return m_IsDone || controller == null;
		}

		public bool IsRunTutorial()
		{
			return !IsDoneTutorial();
		}

		/// <summary>
		/// This game's scripts have no skill tutorial, so it never runs.
		/// </summary>
		public bool IsTutSkill()
		{
			return false;
		}

		/// <summary>
		/// The direction the tutorial shot must be aimed at: the controller's, else straight up.
		/// </summary>
		public Vector3 GetTargetDirect()
		{
			if (controller != null)
			{
				return controller.TargetDirect;
			}
			return Vector3.up;
		}

		public bool IsDoneTutorialHand()
		{
			return m_IsDoneHand;
		}

		public void SetDoneTutorialHand()
		{
			m_IsDoneHand = true;
			Save(TUTORIAL_HAND_KEY);
		}

		public void SetDone()
		{
			m_IsDone = true;
			Save(TUTORIAL_KEY);
		}

		bool IsSaved(string key)
		{
			return m_Data != null && m_Data.GetString(key, string.Empty) == DONE;
		}

		void Save(string key)
		{
			if (m_Data != null)
			{
				m_Data.SetString(key, DONE);
			}
		}
	}
}
