// Stand-in for Photon PUN 1's Photon.PunBehaviour: overridable network callbacks, no-op by default; not the real SDK.

namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
        }

        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
        }

        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
        }

        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
        }

        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
        }
    }
}
