using UnityEngine;

namespace EVROVIA
{
    /// <summary>
    /// Receives the balls' contacts and hands each one to the obstacle's groups. Contacts with
    /// objects that are not obstacles (walls, the stop line) are ignored.
    /// </summary>
    public class ObstacleController : MonoBehaviour
    {
        /// <summary>
        /// The same asset the BallController uses; the groups read its skill flags to work out a
        /// ball's damage.
        /// </summary>
        [SerializeField]
        private BallData m_BallData;

        public void OnBallHit(int hitObjID, int ballObjID)
        {
            if (!Components.MapObstacleGroup.IsContain(hitObjID))
            {
                return;
            }

            if (m_BallData != null)
            {
                Groups.BallData = m_BallData;
            }

            Components.MapObstacleGroup.Get(hitObjID).OnObstacleHit(ballObjID, hitObjID);
        }
    }
}
