/*
 * Builds a new GameObject holding a RoomMatchResultAnimationAgent with the given battle camera and
 * exposes that agent through the ResultAnimationAgent property. Destroy removes the GameObject
 * and, with it, the agent.
 */
namespace Wizard
{
    public class RoomMatchResultAnimationHandler : IResultAnimationHandler
    {
        private readonly UnityEngine.GameObject m_resultAnimationAgentObj;

        private readonly RoomMatchResultAnimationAgent m_resultAnimationAgentIns;

        public ResultAnimationAgent m_resultAnimationAgent
        {
            get { return this.m_resultAnimationAgentIns; }
        }

        // コンストラクタ ////////////////////////////////////////////////////////////////////////

        public RoomMatchResultAnimationHandler(BattleCamera battleCamera)
        {
            this.m_resultAnimationAgentObj = new UnityEngine.GameObject();
            this.m_resultAnimationAgentIns = this.m_resultAnimationAgentObj.AddComponent<RoomMatchResultAnimationAgent>();

            // GetComponent returns the component just added, so the camera is set on the same
            // agent the property exposes.
            this.m_resultAnimationAgentIns.GetComponent<RoomMatchResultAnimationAgent>().SetBattleCamera(battleCamera);
        }

        // メソッド ///////////////////////////////////////////////////////////////////////////////

        public void Destroy()
        {
            // Destroying the GameObject also destroys the agent component, so the property must
            // not be used afterwards.
            UnityEngine.Object.Destroy(this.m_resultAnimationAgentObj);
        }
    }
}
