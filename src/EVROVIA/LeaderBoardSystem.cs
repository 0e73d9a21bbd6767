using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Root;
using UnityEngine;

namespace EVROVIA
{
    /// <summary>
    /// The leaderboard scroller's data source. Keeps the last received rows of each mode, sorted
    /// by rank, and the names of every user seen; the cells shown are those of the current mode.
    /// </summary>
    public class LeaderBoardSystem : IEnhancedScrollerDelegate
    {
        private LBUserUI m_UserViewPrefab;
        private Mode m_Mode = Mode.Level;

        private readonly Dictionary<string, string> m_UsersName = new Dictionary<string, string>();
        private readonly List<KeyValuePair<string, int>> m_Balls100 = new List<KeyValuePair<string, int>>();
        private readonly List<KeyValuePair<string, int>> m_Classic = new List<KeyValuePair<string, int>>();
        /// <summary>
        /// Score2.First is the best level, Score2.Second the stars.
        /// </summary>
        private readonly List<KeyValuePair<string, Score2>> m_Level = new List<KeyValuePair<string, Score2>>();

        public void SetUserViewPrefab(LBUserUI prefab)
        {
            m_UserViewPrefab = prefab;
        }

        public void SetMode(Mode mode)
        {
            m_Mode = mode;
        }

        /// <summary>
        /// Adds the names to those already known; a later name for the same id replaces the older.
        /// </summary>
        public void SetUsersName(Dictionary<string, string> names)
        {
            if (names == null)
            {
                return;
            }
            foreach (var pair in names)
            {
                m_UsersName[pair.Key] = pair.Value;
            }
        }

        public void SetDataBalls100(Dictionary<string, int> scores)
        {
            SetSortedScores(m_Balls100, scores);
        }

        public void SetDataClassic(Dictionary<string, int> scores)
        {
            SetSortedScores(m_Classic, scores);
        }

        /// <summary>
        /// Sorted by level, then stars, both descending.
        /// </summary>
        public void SetDataLevel(Dictionary<string, Score2> scores)
        {
            m_Level.Clear();
            if (scores != null)
            {
                m_Level.AddRange(scores);
            }
            m_Level.Sort((a, b) =>
            {
                int compare = b.Value.First.CompareTo(a.Value.First);
                if (compare == 0)
                {
                    compare = b.Value.Second.CompareTo(a.Value.Second);
                }
                if (compare == 0)
                {
                    compare = string.CompareOrdinal(a.Key, b.Key);
                }
                return compare;
            });
        }

        /// <summary>
        /// The name to show for a user: the one received with the boards, else the signed-in
        /// player's own name when it is their id, else the id itself.
        /// </summary>
        public string GetUserName(string userId)
        {
            if (userId == null)
            {
                return string.Empty;
            }

            string name;
            if (m_UsersName.TryGetValue(userId, out name) && !string.IsNullOrEmpty(name))
            {
                return name;
            }

            if (ServicesManager.Instance != null)
            {
                ILoginService login = ServicesManager.Login();
                if (login != null && login.GetUserId() == userId && !string.IsNullOrEmpty(login.GetUserName()))
                {
                    return login.GetUserName();
                }
            }

            return userId;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            switch (m_Mode)
            {
                case Mode.OneHundred:
                    return m_Balls100.Count;
                case Mode.Classic:
                    return m_Classic.Count;
                case Mode.Level:
                    return m_Level.Count;
            }
            return 0;
        }

        /// <summary>
        /// Every row is as tall as the row prefab.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            var rect = m_UserViewPrefab.GetComponent<RectTransform>();
            return rect != null ? rect.sizeDelta.y : 0f;
        }

        /// <summary>
        /// The row of the dataIndex-th user of the current mode; rank is its place, from 1.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var cell = (LBUserUI)scroller.GetCellView(m_UserViewPrefab);
            int rank = dataIndex + 1;

            switch (m_Mode)
            {
                case Mode.OneHundred:
                    cell.SetData100ball(rank, m_Balls100[dataIndex].Key, m_Balls100[dataIndex].Value);
                    break;
                case Mode.Classic:
                    cell.SetDataClassic(rank, m_Classic[dataIndex].Key, m_Classic[dataIndex].Value);
                    break;
                case Mode.Level:
                    cell.SetDataLevel(rank, m_Level[dataIndex].Key, m_Level[dataIndex].Value.First, m_Level[dataIndex].Value.Second);
                    break;
            }

            return cell;
        }

        /// <summary>
        /// Replaces rows with scores sorted by score descending (ties by user id).
        /// </summary>
        private void SetSortedScores(List<KeyValuePair<string, int>> rows, Dictionary<string, int> scores)
        {
            rows.Clear();
            if (scores != null)
            {
                rows.AddRange(scores);
            }
            rows.Sort((a, b) =>
            {
                int compare = b.Value.CompareTo(a.Value);
                if (compare == 0)
                {
                    compare = string.CompareOrdinal(a.Key, b.Key);
                }
                return compare;
            });
        }
    }
}
