using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.Events;

namespace Privador
{
    /// <summary>
    /// GPGM ulti player. To use multiplayer overide the event functions.
    /// </summary>
    public class GPGMultiplayer : MonoBehaviour
    {
        /// <summary>
        /// Empty until OnConnectedToRoomEvent runs, and reset to empty by OnRoomCleanUp, so an
        /// empty value means no room is joined.
        /// </summary>
        private string myNetworkId = string.Empty;
        /// <summary>
        /// Holds the participant id of the first connected participant, which every client treats
        /// as the race host.
        /// </summary>
        private string serverID = string.Empty;

        public string MyNetworkID
        {
            get { return myNetworkId; }
        }


        public string ServerID
        {
            get { return serverID; }
        }

        #region Common Multiplayer Event functions

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        protected virtual void OnEnable()
        {
            // The events are static, so each enabled instance must subscribe here and unsubscribe
            // in OnDisable; otherwise a destroyed component would keep receiving callbacks.
            MultiplayerEventManager.OnLoggedInEvent += OnLoggedInEvent;

            MultiplayerEventManager.OnLogginFailedEvent += OnLogginFailedEvent;

            MultiplayerEventManager.OnRoomSetupProgressEvent += OnRoomSetupProgressEvent;

            MultiplayerEventManager.OnConnectedToRoomEvent += OnConnectedToRoomEvent;

            MultiplayerEventManager.OnRoomClosedEvent += OnRoomClosedEvent;

            MultiplayerEventManager.OnRoomConnectionFailedEvent += OnRoomConnectionFailedEvent;

            MultiplayerEventManager.OnInvitationRecievedEvent += OnInvitationRecievedEvent;

            MultiplayerEventManager.OnInvitationRejectedEvent += OnInvitationRejectedEvent;

            MultiplayerEventManager.OnUserConnectedEvent += OnUserConnectedEvent;

            MultiplayerEventManager.OnUserDisconnectedEvent += OnUserDisconnectedEvent;

            MultiplayerEventManager.OnPlayerSetupEvent += OnPlayerSetupEvent;

            // This binds the four-argument overload. It logs the message and then forwards to the
            // three-argument virtual overload that subclasses override.
            MultiplayerEventManager.OnRealTimeMessageRecievedEvent += OnRealTimeMessageRecievedEvent;
        }


        /// <summary>
        /// Raises the disable event.
        /// </summary>
        protected virtual void OnDisable()
        {
            // This must mirror every subscription in OnEnable exactly, or handlers pile up each
            // time the object is re-enabled.
            MultiplayerEventManager.OnLoggedInEvent -= OnLoggedInEvent;

            MultiplayerEventManager.OnLogginFailedEvent -= OnLogginFailedEvent;

            MultiplayerEventManager.OnRoomSetupProgressEvent -= OnRoomSetupProgressEvent;

            MultiplayerEventManager.OnConnectedToRoomEvent -= OnConnectedToRoomEvent;

            MultiplayerEventManager.OnRoomClosedEvent -= OnRoomClosedEvent;

            MultiplayerEventManager.OnRoomConnectionFailedEvent -= OnRoomConnectionFailedEvent;

            MultiplayerEventManager.OnInvitationRecievedEvent -= OnInvitationRecievedEvent;

            MultiplayerEventManager.OnInvitationRejectedEvent -= OnInvitationRejectedEvent;

            MultiplayerEventManager.OnUserConnectedEvent -= OnUserConnectedEvent;

            MultiplayerEventManager.OnUserDisconnectedEvent -= OnUserDisconnectedEvent;

            MultiplayerEventManager.OnPlayerSetupEvent -= OnPlayerSetupEvent;

            MultiplayerEventManager.OnRealTimeMessageRecievedEvent -= OnRealTimeMessageRecievedEvent;
        }


        /// <summary>
        /// Raises the login event.
        /// </summary>
        /// <param name="userDisplayName">User display name.</param>
        public virtual void OnLoggedInEvent(string userDisplayName)
        {
            Debug.Log("===> Welcome! " + userDisplayName);
        }


        /// <summary>
        /// Raises the loggin failed event.
        /// </summary>
        public virtual void OnLogginFailedEvent()
        {
            Debug.Log("Login to google play services failed.");
        }

        /// <summary>
        /// Raises the connected to room event.
        /// </summary>
        public virtual void OnConnectedToRoomEvent()
        {
            Debug.Log("Room connection successful.");

            // These ids are read only after the room reports success, because before that GetSelf
            // and the participant list may be empty.
            myNetworkId = GPGMultiplayerHandler.GetInstance.GetSelf().ParticipantId;

            // Every client takes participant zero of the connected list as the host, so all
            // clients must get that list in the same order for them to agree.
            serverID = GPGMultiplayerHandler.GetInstance.GetFirstParticipant().ParticipantId;
        }


        /// <summary>
        /// Raises the room closed event.
        /// </summary>
        public virtual void OnRoomClosedEvent()
        {
            Debug.Log("Room forcefully closed by the server");
        }


        /// <summary>
        /// Raises the room setup progress event.
        /// </summary>
        /// <param name="percent">Percent.</param>
        public virtual void OnRoomSetupProgressEvent(float percent)
        {
            Debug.Log("Room Setup progress : " + percent);
        }


        /// <summary>
        /// Raises the room connection failed event.
        /// </summary>
        public virtual void OnRoomConnectionFailedEvent()
        {
            Debug.Log("OnRoomConnectionFailedEvent.");
        }


        /// <summary>
        /// Raises the invitation recieved event.
        /// </summary>
        /// <param name="inviteeName">Invitee name.</param>
        public virtual void OnInvitationRecievedEvent(string inviteeName)
        {
            Debug.Log("OnInvitationRecievedEvent :: Invitee : " + inviteeName);
        }


        /// <summary>
        /// Raises the invitation rejected event.
        /// </summary>
        /// <param name="participant">Participant.</param>
        public virtual void OnInvitationRejectedEvent(string participant)
        {
            Debug.Log("OnInvitationRejectedEvent :: Participant " + participant + " rejected the invitation");
        }


        /// <summary>
        /// Raises the user connected event.
        /// </summary>
        /// <param name="user">User.</param>
        /// <param name="playerId">Player identifier.</param>
        public virtual void OnUserConnectedEvent(string user, string playerId)
        {
            Debug.Log("OnUserConnectedEvent :: user connected : " + user);
        }


        /// <summary>
        /// Raises the user disconnected event.
        /// </summary>
        /// <param name="user">User.</param>
        /// <param name="playerId">Player identifier.</param>
        public virtual void OnUserDisconnectedEvent(string user, string playerId)
        {
            Debug.Log("OnUserDisconnectedEvent :: user disconnected : " + user);
        }


        /// <summary>
        /// Raises the player setup event.
        /// </summary>
        public virtual void OnPlayerSetupEvent()
        {
            Debug.Log("OnPlayerSetupEvent.");
        }


        /// <summary>
        /// Raises the send reliable real time message event.
        /// </summary>
        /// <param name="participantId">Participant identifier.</param>
        /// <param name="data">Data.</param>
        public void OnSendReliableRealtimeMessage(string participantId, byte[] data)
        {
            // Sending is refused when the id is not in the current room. This avoids handing an
            // unknown id to the platform.
            Participant parti = GPGMultiplayerHandler.GetInstance.GetParticipant(participantId);

            if (parti == null)
            {
                Debug.LogWarning("Participant with paticipant id : " + participantId + " not found.");
                return;
            }

            // The first byte is logged as the packet id, so data must hold at least one byte or
            // this line throws.
            Debug.Log("Sending reliable packet to " + parti.DisplayName + " with packet id : " + data[0]);

            GPGMultiplayerHandler.GetInstance.OnSendRealtimeMessage(true, participantId, data);
        }


        /// <summary>
        /// Raises the send un reliable real time message event.
        /// </summary>
        /// <param name="participantId">Participant identifier.</param>
        /// <param name="data">Data.</param>
        public void OnSendUnReliableRealtimeMessage(string participantId, byte[] data)
        {
            GPGMultiplayerHandler.GetInstance.OnSendRealtimeMessage(false, participantId, data);
        }


        /// <summary>
        /// Raises the send reliable real time message event.
        /// </summary>
        /// <param name="data">Data.</param>
        public void OnSendReliableRealtimeMessageToAll(byte[] data)
        {
            // As with the single-target send, data must not be empty because the first byte is
            // read here.
            Debug.Log("Sending reliable packet to all with packet id : " + data[0]);
            GPGMultiplayerHandler.GetInstance.OnSendRealtimeMessageToAll(true, data);
        }


        /// <summary>
        /// Raises the send unreliable real time message event.
        /// </summary>
        /// <param name="data">Data.</param>
        public void OnSendUnreliableRealtimeMessageToAll(byte[] data)
        {
            GPGMultiplayerHandler.GetInstance.OnSendRealtimeMessageToAll(false, data);
        }


        /// <summary>
        /// Raises the real time message recieved event.
        /// </summary>
        /// <param name="isReliable">If set to <c>true</c> is reliable.</param>
        /// <param name="senderId">Sender identifier.</param>
        /// <param name="senderName">Sender name.</param>
        /// <param name="data">Data.</param>
        public void OnRealTimeMessageRecievedEvent(bool isReliable, string senderId, string senderName, byte[] data)
        {
            // Only reliable packets are logged. Unreliable ones may arrive every frame and would
            // flood the log.
            if (isReliable)
            {
                Debug.Log("OnRealTimeMessageRecievedEvent :: Data recieved from user : " + senderName
                + " :: Data Header : " + data[0] + " :: Data : " + ByteArrayToString(data));
            }

            // This forwards to the virtual overload below, which is where subclasses handle game
            // packets.
            OnRealTimeMessageRecievedEvent(senderId, senderName, data);
        }

        /// <summary>
        /// Raises the real time message recieved event.
        /// </summary>
        /// <param name="senderId">Sender identifier.</param>
        /// <param name="senderName">Sender name.</param>
        /// <param name="data">Data.</param>
        public virtual void OnRealTimeMessageRecievedEvent(string senderId, string senderName, byte[] data)
        {
            
        }
        #endregion

        #region Common Multiplayer Functionalities
        /// <summary>
        /// Raises the room clean up event.
        /// </summary>
        public void OnRoomCleanUp()
        {
            // Cleanup leaves any room and drops the handler singleton. The cached ids are cleared
            // as well so they cannot point at the old room.
            GPGMultiplayerHandler.Cleanup();

            myNetworkId = string.Empty;

            serverID = string.Empty;
        }


        /// <summary>
        /// Sign in the user in google play.
        /// </summary>
        public void SignIn()
        {
            GPGMultiplayerHandler.Authenticate();
        }


        /// <summary>
        /// Sign out the user in google play.
        /// </summary>
        public void SignOut()
        {
            GPGMultiplayerHandler.Logout();
        }


        /// <summary>
        /// Creates the quick game.
        /// </summary>
        /// <param name="maxOpponents">Max players.</param>
        /// <param name="gameType">Game type.</param>
        public void CreateQuickGame(uint maxOpponents, uint gameType)
        {
            GPGMultiplayerHandler.CreateQuickGame(maxOpponents, gameType);
        }


        /// <summary>
        /// Creates the with invitation screen.
        /// </summary>
        /// <param name="maxOpponents">Max players.</param>
        /// <param name="gameType">Game type.</param>
        public void CreateWithInvitationScreen(uint maxOpponents, uint gameType)
        {
            GPGMultiplayerHandler.CreateWithInvitationScreen(maxOpponents, gameType);
        }


        /// <summary>
        /// Accepts the invitation from inbox.
        /// </summary>
        public void AcceptInvitationFromInbox()
        {
            GPGMultiplayerHandler.AcceptFromInbox();
        }


        /// <summary>
        /// Accepts the invitation.
        /// </summary>
        public virtual void AcceptInvitation()
        {
            GPGMultiplayerHandler.AcceptInvitation();
        }


        /// <summary>
        /// Declineds the invitation.
        /// </summary>
        public virtual void DeclinedInvitation()
        {
            GPGMultiplayerHandler.DeclineInvitation();
        }

        /// <summary>
        /// The payload has the packet id in byte 0 and the score in byte 1. The cast to byte keeps
        /// only the low 8 bits, so a score of 300 would be sent as 44.
        /// </summary>
        private void BroadCastMessage()
        {
            byte[] dataToSend = new byte[2];
            dataToSend[0] = 77;

            int myScore = 20;

            dataToSend[1] = (byte)myScore;

            GPGMultiplayerHandler.GetInstance.OnSendRealtimeMessageToAll(true, dataToSend);
        }


        /// <summary>
        /// Shows the leader board.
        /// </summary>
        /// <param name="leaderBoardID">Leader board I.</param>
        public virtual void ShowLeaderBoard(string leaderBoardID)
        {
            GPGMultiplayerHandler.GetInstance.ShowLeaderBoard(leaderBoardID);
        }


        /// <summary>
        /// Shows the achievements UI.
        /// </summary>
        public virtual void ShowAchievementsUI()
        {
            GPGMultiplayerHandler.GetInstance.ShowAchievementsUI();
        }


        /// <summary>
        /// Aborts the game.
        /// </summary>
        public virtual void AbortGame()
        {
            GPGMultiplayerHandler.Cleanup();
        }


        /// <summary>
        /// Posts the score.
        /// </summary>
        /// <param name="leaderboardID">Leaderboard I.</param>
        /// <param name="score">Score.</param>
        public void PostScore(string leaderboardID, int score)
        {
            GPGMultiplayerHandler.GetInstance.PostScore(leaderboardID, score);
        }


        /// <summary>
        /// Gets the score of the player from GPG servers
        /// </summary>
        /// <param name="leaderboardID"></param>
        /// <param name="OnGetUserData"></param>
        public void GetPlayerGoogleScore(string leaderboardID, UnityAction<long> OnGetUserData)
        {
            GPGMultiplayerHandler.GetInstance.GetMyPlayerScore(leaderboardID, OnGetUserData);
        }


        /// <summary>
        /// Determines whether this instance is user logged in to google play.
        /// </summary>
        /// <returns><c>true</c> if this instance is user logged in; otherwise, <c>false</c>.</returns>
        public bool IsUserLoggedIn()
        {
            return GPGMultiplayerHandler.Authenticated;
        }


        /// <summary>
        /// Maps participant id to display name. Ids are unique within a room, so Add never sees a
        /// duplicate key.
        /// </summary>
        public System.Collections.Generic.Dictionary<string , string> GetAllParticipants(bool ignoreCurrentPlayer = false)
        {
            System.Collections.Generic.Dictionary<string, string> allParticipants = new System.Collections.Generic.Dictionary<string, string>();
           System.Collections.Generic.List<Participant> participants = GPGMultiplayerHandler.GetInstance.GetAllParticipants(ignoreCurrentPlayer);

            for (int i = 0; i < participants.Count; i++)
            {
                allParticipants.Add(participants[i].ParticipantId, participants[i].DisplayName);
            }

            return allParticipants;
        }

        /// <summary>
        /// Joins the bytes as decimal values with commas, for example {1,2,3} gives "1,2,3". An
        /// empty array gives an empty string.
        /// </summary>
        private string ByteArrayToString(byte[] val)
        {
            string returnVal = string.Empty;
            for (int i = 0; i < val.Length; i++)
            {
                if (i != 0)
                {
                    returnVal += ",";
                }
                returnVal += val[i].ToString();
            }

            return returnVal;
        }
        #endregion
    }
}
