using UnityEngine.Events;

namespace Privador
{
    /// <summary>
    /// Multiplayer event manager.
    /// </summary>
    public class MultiplayerEventManager
    {
        /// <summary>
        /// The events themselves are static, so this instance only provides the methods that raise
        /// them.
        /// </summary>
        private static MultiplayerEventManager _instance = null;


        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static MultiplayerEventManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MultiplayerEventManager();
            }

            return _instance;
        }

         
        /// <summary>
        /// On logged in event handler.
        /// </summary>
        public static event UnityAction<string> OnLoggedInEvent;
  

        /// <summary>
        /// On loggin failed event handler.
        /// </summary>
        public static event UnityAction OnLogginFailedEvent;


        /// <summary>
        /// On room setup progress event handler.
        /// </summary>
        public static event UnityAction<float> OnRoomSetupProgressEvent;


        /// <summary>
        /// On connected to room event handler.
        /// </summary>
        public static event UnityAction OnConnectedToRoomEvent;


        /// <summary>
        /// On room connection failed event handler.
        /// </summary>
        public static event UnityAction OnRoomConnectionFailedEvent;


        /// <summary>
        /// On invitation recieved event handler.
        /// </summary>
        public static event UnityAction<string> OnInvitationRecievedEvent;


        /// <summary>
        /// On invitation rejected event handler.
        /// </summary>
        public static event UnityAction<string> OnInvitationRejectedEvent;


        /// <summary>
        /// On user connected event handler.
        /// </summary>
        public static event UnityAction<string, string> OnUserConnectedEvent;


        /// <summary>
        /// On user disconnected event handler.
        /// </summary>
        public static event UnityAction<string, string> OnUserDisconnectedEvent;


        /// <summary>
        /// On player setup event handler.
        /// </summary>
        public static event UnityAction OnPlayerSetupEvent;


        /// <summary>
        /// On real time message recieved event handler.
        /// </summary>
        public static event UnityAction<bool, string, string, byte[]> OnRealTimeMessageRecievedEvent;


        /// <summary>
        /// On room closed event handler.
        /// </summary>
        public static event UnityAction OnRoomClosedEvent;


        //////////////////////////////////////////////////
        /// <summary>
        /// Raises the login successfully event.
        /// </summary>
        /// <param name="userDisplayName">User display name.</param>
        public void OnLoginSuccessfully(string userDisplayName)
        {
            // Invoke is called directly on the event, so raising any event here throws when it has
            // no subscribers. At least one GPGMultiplayer must be enabled before the platform
            // callbacks arrive.
            OnLoggedInEvent.Invoke(userDisplayName);
        }


        /// <summary>
        /// Raises the login failed event.
        /// </summary>
        public void OnLoginFailed()
        {
            OnLogginFailedEvent.Invoke();
        }


        /// <summary>
        /// Raises the connected to room event.
        /// </summary>
        public void OnConnectedToRoom()
        {
            OnConnectedToRoomEvent.Invoke();
        }


        /// <summary>
        /// Raises the room connection failed event.
        /// </summary>
        public void OnRoomConnectionFailed()
        {
            OnRoomConnectionFailedEvent.Invoke();
        }


        /// <summary>
        /// Raises the room closed event.
        /// </summary>
        public void OnRoomClosed()
        {
            OnRoomClosedEvent.Invoke();
        }


        /// <summary>
        /// Raises the invitation recieved event.
        /// </summary>
        /// <param name="inviterName">Inviter name.</param>
        public void OnInvitationRecieved(string inviterName)
        {
            OnInvitationRecievedEvent.Invoke(inviterName);
        }


        /// <summary>
        /// Raises the invitation rejected event.
        /// </summary>
        /// <param name="participantName">Participant name.</param>
        public void OnInvitationRejected(string participantName)
        {
            OnInvitationRejectedEvent.Invoke(participantName);
        }


        /// <summary>
        /// Raises the room setup progress event.
        /// </summary>
        /// <param name="percent">Percent.</param>
        public void OnRoomSetupProgress(float percent)
        {
            OnRoomSetupProgressEvent.Invoke(percent);
        }


        /// <summary>
        /// Raises the user connected event.
        /// </summary>
        /// <param name="user">User.</param>
        /// <param name="playerId">Player identifier.</param>
        public void OnUserConnected(string user, string playerId)
        {
            OnUserConnectedEvent.Invoke(user, playerId);
        }


        /// <summary>
        /// Raises the user disconnected event.
        /// </summary>
        /// <param name="user">User.</param>
        /// <param name="playerId">Player identifier.</param>
        public void OnUserDisconnected(string user, string playerId)
        {
            OnUserDisconnectedEvent.Invoke(user, playerId);
        }


        /// <summary>
        /// Raises the player setup event.
        /// </summary>
        public void OnPlayerSetup()
        {
            OnPlayerSetupEvent.Invoke();
        }


        /// <summary>
        /// Raises the real time message recieved event.
        /// </summary>
        /// <param name="isReliableMessage">If set to <c>true</c> is reliable message.</param>
        /// <param name="senderId">Sender identifier.</param>
        /// <param name="senderName">Sender name.</param>
        /// <param name="data">Data.</param>
        public void OnRealTimeMessageRecieved(bool isReliableMessage, string senderId, string senderName, byte[] data)
        {
            // The reliable flag is passed through so GPGMultiplayer can decide whether to log the
            // packet.
            OnRealTimeMessageRecievedEvent.Invoke(isReliableMessage, senderId, senderName, data);
        }
    }
}
