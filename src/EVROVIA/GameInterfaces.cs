/*
 * Contracts between game objects and the event system: an object map keyed by integer ID,
 * behaviours handed an EventController at start and given update calls, event listeners, and
 * obstacle groups told by object ID about new obstacles, hits and disabling.
 */
namespace EVROVIA
{
    public interface IComponentMap
    {
        int[] GetArrayObjID();
        bool IsContain(int objID);
        void Remove(int objID);
    }

    public interface IEventBehaviour
    {
        void BehaviourStart(EventController eventController);
        void BehaviourUpdate();
        void BehaviourFixedUpdate(float deltaTime);
    }

    public interface IEventListener
    {
        /// <summary>
        /// GameEvent resolves to EVROVIA.GameEvent; param may be empty.
        /// </summary>
        void OnEventRaise(GameEvent gameEvent, object sender, params object[] param);
    }

    public interface IObstacleGroup
    {
        void OnNewObstacle(int obsObjID);
        void OnObstacleHit(int ballObjID, int obsObjID);
        void OnLaserHit(int ballObjID, int obsObjID);
        void OnExploseHit(int ballObjID, int obsObjID);
        void OnLightningHit(int obsObjID);
        void DisableObstacle(int obsObjID);
        void OnAntiLaserHit(int obsObjID);
    }
}
