/*
 * Wraps Google Play Games sign-in, real-time rooms, leaderboards and achievements behind one
 * lazily created listener, and turns each room callback into a MultiplayerEventManager event. Room
 * creation and inbox acceptance first call Cleanup, which leaves any joined room and drops the
 * instance, so the next GetInstance builds a fresh listener that is handed to the platform. That
 * new instance starts with an empty invitation list and resets the static setup state to Idle. The
 * invitation delegate is registered only after a successful sign-in, so invitations arrive only
 * once Authenticate has succeeded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace Privador
{
    public class GPGMultiplayerHandler : RealTimeMultiplayerListener
    {
        /// <summary>
        /// Setup progress of the current room; changed only through ChangeGameState, which ignores
        /// a move to the state already held, and by a new instance's constructor.
        /// </summary>
        public enum EMultiplayerSetupState
        {
            Idle,
            SettingUp,
            Finished,       //< done. Playing a match.
            SetupFailed,
            Aborted
        };

        /// <summary>
        /// Passed as the minimum opponent count to both room-creation calls, so a room needs at
        /// least one other player.
        /// </summary>
        private const int MinOpponents = 1;
        /// <summary>
        /// Invitations received by this instance; cleared when the state moves to Aborted and
        /// discarded along with the instance by Cleanup.
        /// </summary>
        private List<Invitation> invitations = new List<Invitation>(); 
        private string latestInvitationId = string.Empty;
        /// <summary>
        /// Static, so a sign-in still in progress blocks a second Authenticate even across instance
        /// resets; the sign-in callback sets it back to false whatever the result.
        /// </summary>
        private static bool mAuthenticating = false;
        /// <summary>
        /// Created on first GetInstance and set to null by Cleanup, so references taken before a
        /// Cleanup point at a discarded listener.
        /// </summary>
        private static GPGMultiplayerHandler _instance;
        private static EMultiplayerSetupState eGameState;

        /// <summary>
        /// Private so that instances come only from GetInstance.
        /// </summary>
        private GPGMultiplayerHandler()
        {
            invitations = new List<Invitation>();
            invitations.Clear();
            eGameState = EMultiplayerSetupState.Idle;
        }


        public static GPGMultiplayerHandler GetInstance
        {
            get
            {
                // The first access after Cleanup builds a new instance, which resets the state to
                // Idle and starts an empty invitation list.
                if (_instance == null)
                    _instance = new GPGMultiplayerHandler();
                return _instance;
            }
        }
        /// <summary>
        /// Read-only to callers; see ChangeGameState for how it moves.
        /// </summary>
        public static EMultiplayerSetupState CurrentGameState
        {
            get { return eGameState; }
            
        }
       
        /// <summary>
        /// Holds the last gameType passed to a room-creation call and is forwarded to the platform
        /// as the game variant.
        /// </summary>
        private static uint GameVariant = 0;

        public static bool Authenticated
        {
            get
            {
                // In the Windows editor this reports false without touching the platform, so
                // Authenticate goes on there unless a sign-in is already pending.
                return Application.platform == RuntimePlatform.WindowsEditor ? false :
                    PlayGamesPlatform.Instance.IsAuthenticated();
            }
        }


        public static void Authenticate()
        {
            // Runs only when the user is neither signed in nor already signing in, so repeated
            // calls start at most one sign-in at a time.
            if (!((Authenticated) || (mAuthenticating)))
            {
                DebugUtils.Log("=> Authenticating user in to Google play games.", PrintStyle.TAG, DebugCategory.ALL);

                PlayGamesClientConfiguration config = new
                    PlayGamesClientConfiguration.Builder()
                    .Build();

                // Configuration and activation run on every attempt that passes the check,
                // including a retry after a failed sign-in.
                PlayGamesPlatform.InitializeInstance(config);

                PlayGamesPlatform.DebugLogEnabled = false;

                PlayGamesPlatform.Activate();

                // Set before SignIn so that a call arriving while the result is pending is
                // ignored.
                mAuthenticating = true;

                SignIn();
            }
        }


        private static void SignIn()
        {
            // The result arrives asynchronously; both branches clear mAuthenticating first so a
            // later Authenticate can retry.
            PlayGamesPlatform.Instance.Authenticate((bool success) =>
                {
                    mAuthenticating = false;
                    if (success)
                    {
                        // This is the only place the invitation delegate is registered, so
                        // invitations are delivered only after a successful sign-in.
                        PlayGamesPlatform.Instance.RegisterInvitationDelegate(OnInvitationRecieved);
                        MultiplayerEventManager.GetInstance().OnLoginSuccessfully(PlayGamesPlatform.Instance.localUser.userName);
                    }

                    else
                    {
                        MultiplayerEventManager.GetInstance().OnLoginFailed();
                    }
                }
            );
        }


        public static void Logout()
        {
            PlayGamesPlatform.Instance.SignOut();
        }


		#region RealTimeMultiplayerListener Methods

		public void OnLeftRoom()
		{
		    // Moving to Aborted clears the stored invitations and raises the room-closed event, as
		    // done in ChangeGameState. Once Cleanup has replaced this listener with a new game's, a
		    // late leave of the old room leaves that game's state alone.
		    if (_instance != null && _instance != this)
		        return;
		    ChangeGameState(EMultiplayerSetupState.Aborted);
		}

		public void OnParticipantLeft(Participant participant)
		{
		    // Any participant leaving moves setup to SetupFailed and is reported to listeners as a
		    // rejected invitation, whatever the current state.
		    ChangeGameState(EMultiplayerSetupState.SetupFailed);
		    MultiplayerEventManager.GetInstance().OnInvitationRejected(participant.DisplayName);
		}

		public void OnPeersConnected(string[] participantIds)
		{
                // Each id is looked up so the connected event carries both the display name and
                // the participant id.
                foreach (string participant in participantIds)
                {
                    Participant parti = GetParticipant(participant);
                    MultiplayerEventManager.GetInstance().OnUserConnected(parti.DisplayName , parti.ParticipantId);
                }
           
            
            
		}

		public void OnPeersDisconnected(string[] participantIds)
		{
            // Any exception thrown in here, including one from an event subscriber, is logged as a
            // warning and not rethrown.
            try
            {
                foreach (string participant in participantIds)
                {
                    Participant parti = GetParticipant(participant);
                    // Ids that no longer resolve to a participant are skipped.
                    if (parti != null)
                        MultiplayerEventManager.GetInstance().OnUserDisconnected(parti.DisplayName, parti.ParticipantId);
                }

                // The connected list includes the local player, so for example three players with
                // two dropping leaves a count of 1 and moves the state to Aborted, which clears
                // invitations and raises the room-closed event.
                var connectedPlayers = GetAllParticipants();
                if (connectedPlayers == null || connectedPlayers.Count < 2)
                {
                    this.ChangeGameState(EMultiplayerSetupState.Aborted);
                }
            }
            catch(Exception  e)
            {
                Debug.LogWarning("Message : " + e.Message + " :: Trace : " + e.StackTrace + " :: Source : " + e.Source);
            }
		}

		public void OnRoomConnected(bool success)
		{
		    if (success)
		    {
		        // Finished is set before the connected event, so handlers reading CurrentGameState
		        // already see it.
		        ChangeGameState(EMultiplayerSetupState.Finished);
		        MultiplayerEventManager.GetInstance().OnConnectedToRoom();

		        // The participant first in the connected list acts as host, and only that client
		        // raises the player-setup event; GetFirstParticipant picks the same participant,
		        // which GPGMultiplayer stores as the server id.
		        if (GetSelf().ParticipantId == GetAllParticipants()[0].ParticipantId)
		        {
		            MultiplayerEventManager.GetInstance().OnPlayerSetup();
		        }
		    }
		    else
		    {
		        // On failure the state becomes SetupFailed and listeners get the connection-failed
		        // event; the room is not cleaned up here.
		        ChangeGameState(EMultiplayerSetupState.SetupFailed);
		        MultiplayerEventManager.GetInstance().OnRoomConnectionFailed();
		    }
		}
        

        public void OnRoomSetupProgress(float percent)
        {
            // The waiting-room UI is requested on every progress report, and the percentage is
            // then forwarded to listeners.
            PlayGamesPlatform.Instance.RealTime.ShowWaitingRoomUI();
            MultiplayerEventManager.GetInstance().OnRoomSetupProgress(percent);
        }

        /// <summary>
        /// Static delegate registered on sign-in; it reaches the listener through GetInstance,
        /// which creates a new one if Cleanup has dropped it.
        /// </summary>
        static void OnInvitationRecieved(Invitation invitation, bool shouldAutoAccept)
        {
            GetInstance.invitations.Add(invitation);

            // Only the latest invitation id is kept for accept and decline. Earlier ones stay only
            // in invitations.
            GetInstance.latestInvitationId = invitation.InvitationId;

            // An incoming invitation moves setup to SettingUp before listeners hear of it.
            GetInstance.ChangeGameState(EMultiplayerSetupState.SettingUp);
            MultiplayerEventManager.GetInstance().OnInvitationRecieved(invitation.Inviter.DisplayName);
        }

        public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
        {
            // Messages whose sender id resolves to no participant are dropped with a warning and
            // not forwarded.
            Participant parti = GetParticipant(senderId);

            if (parti != null)
            {
                MultiplayerEventManager.GetInstance().OnRealTimeMessageRecieved(isReliable, parti.ParticipantId, parti.DisplayName, data);
            }
            else
            {
                Debug.LogWarning("=> GPGMultiplayerHandler :: OnRealTimeMessageReceived :: Sender with sender id :" + senderId + " not found.");
            }
        }

        #endregion


        #region GPG Multiplayer Methods

        /// <summary>
        /// Sends the real-time message.
        /// </summary>
        /// <param name="isReliableMessage">If set to <c>true</c> is reliable message.</param>
        /// <param name="participantId">Participant identifier.</param>
        /// <param name="message">Message.</param>
        public void OnSendRealtimeMessage(bool isReliableMessage, string participantId, byte[] message)
        {
            // Sends through the platform's active room; the caller chooses reliability per
            // message.
            PlayGamesPlatform.Instance.RealTime.SendMessage(isReliableMessage, participantId, message);
        }


        /// <summary>
        /// Sends the real-time message to all.
        /// </summary>
        /// <param name="isReliableMessage">If set to <c>true</c> is reliable message.</param>
        /// <param name="message">Message.</param>
        public void OnSendRealtimeMessageToAll(bool isReliableMessage, byte[] message)
        {
            // Sends to all participants of the active room; the caller chooses reliability per
            // message.
            PlayGamesPlatform.Instance.RealTime.SendMessageToAll(isReliableMessage, message);
        }


        /// <summary>
        /// Creates the quick game.
        /// </summary>
        /// <param name="maxOpponents">Max opponents.</param>
        /// <param name="gameType">Game type.</param>
        public static void CreateQuickGame(uint maxOpponents, uint gameType)
        {
            // Leaves any joined room and drops the instance first, so GetInstance below is a fresh
            // listener with Idle state and no invitations before it moves to SettingUp.
            Cleanup();

            GetInstance.ChangeGameState(EMultiplayerSetupState.SettingUp);
            
            // Caps the opponent count at three, four players in all; for example maxOpponents 5 is
            // sent as 3.
            if (maxOpponents > 3)
            {
                Debug.LogWarning("=> GPGMultiplayerHandler.cs :: Google Play Games allows 4 real time players , setting player limit to 3");
                maxOpponents = 3;
            }

            // Stored statically and passed as the platform's game variant for matchmaking.
            GameVariant = gameType;
            PlayGamesPlatform.Instance.RealTime.CreateQuickGame(MinOpponents, maxOpponents, GameVariant, GetInstance);
        }


        /// <summary>
        /// Creates the with invitation screen.
        /// </summary>
        /// <param name="maxOpponents">Max opponents.</param>
        /// <param name="gameType">Game type.</param>
        public static void CreateWithInvitationScreen(uint maxOpponents, uint gameType)
        {
            // Same reset and cap as CreateQuickGame, but the platform shows its invitation screen
            // so opponents can be picked.
            Cleanup();

            GetInstance.ChangeGameState(EMultiplayerSetupState.SettingUp);
            
            if (maxOpponents > 3)
            {
                Debug.LogWarning("=> GPGMultiplayerHandler.cs :: Google Play Games allows 4 real time players , setting player limit to 3");
                maxOpponents = 3;
            }

            GameVariant = gameType;
            PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(MinOpponents, maxOpponents, GameVariant, GetInstance);
        }


        /// <summary>
        /// Accepts from inbox.
        /// </summary>
        public static void AcceptFromInbox()
        {
            // Resets as room creation does before the platform shows the invitation inbox, passing
            // the fresh instance as listener.
            Cleanup();
            GetInstance.ChangeGameState(EMultiplayerSetupState.SettingUp);
            PlayGamesPlatform.Instance.RealTime.AcceptFromInbox(GetInstance);
        }


        /// <summary>
        /// Accepts the invitation.
        /// </summary>
        /// <param name="invitationId">Invitation identifier.</param>
        private void AcceptInvitation(string invitationId)
        {
            // Passes the current instance as listener so the room callbacks reach it.
            PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitationId, GetInstance);
        }


        /// <summary>
        /// Accepts the invitation.
        /// </summary>
        public static void AcceptInvitation()
        {
            DebugUtils.Log ("Accepted Invitation of id  : " + GetInstance.latestInvitationId, PrintStyle.TAG, DebugCategory.ALL);

            // Accepts only the most recent invitation id; earlier entries in invitations cannot be
            // chosen here, and unlike AcceptFromInbox there is no Cleanup or move to SettingUp
            // first.
            GetInstance.AcceptInvitation(GetInstance.latestInvitationId);
        }


        /// <summary>
        /// Declines the invitation.
        /// </summary>
        public static void DeclineInvitation()
        {
            DebugUtils.Log ("Declined Invitation of id  : " + GetInstance.latestInvitationId, PrintStyle.TAG, DebugCategory.ALL);

            // Declining moves setup to SetupFailed before the platform is told.
            GetInstance.ChangeGameState(EMultiplayerSetupState.SetupFailed);
            PlayGamesPlatform.Instance.RealTime.DeclineInvitation(GetInstance.latestInvitationId);
        }


        /// <summary>
        /// Shows the leader board UI.
        /// </summary>
        /// <param name="leaderboardId">Leaderboard identifier.</param>
        public void ShowLeaderBoard(string leaderboardId = "")
        {
            // A null or empty id opens the list of all leaderboards; any other id opens that one
            // board.
            if (String.IsNullOrEmpty(leaderboardId))
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI();
            }

            else
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
            }
        }


        /// <summary>
        /// Shows the achievements UI.
        /// </summary>
        public void ShowAchievementsUI()
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }


        /// <summary>
        /// Posts the score.
        /// </summary>
        /// <param name="leaderboardId">Leaderboard identifier.</param>
        /// <param name="score">Score.</param>
        public void PostScore(string leaderboardId, int score)
        {
            DebugUtils.Log(":: Post score to leaderboard with id : " + leaderboardId, PrintStyle.TAG, DebugCategory.ALL);

            // Reports asynchronously; a failure is only logged and no result reaches the caller.
            PlayGamesPlatform.Instance.ReportScore(score, leaderboardId, (bool success) =>
            {
                if (!success) {
					Debug.LogWarning ("Error posting score on google play services");
				}
            });
        }


        /// <summary>
        /// Gets my score.
        /// </summary>
        /// <param name="leaderboardId">Leaderboard identifier.</param>
        /// <param name="OnGetUserData">On get user data.</param>
        public void GetMyPlayerScore(string leaderboardId, UnityEngine.Events.UnityAction<long> OnGetUserData = null)
        {
            // Loads the top 100 all-time public scores only to read PlayerScore, which is absent
            // (read as 0) before the player posts one. The callback is skipped when the data is
            // invalid or the status is not Success.
            PlayGamesPlatform.Instance.LoadScores(leaderboardId, LeaderboardStart.TopScores, 100,
            LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data =>
             {
                 if (data.Valid)
                 {
                     if (data.Status == ResponseStatus.Success)
                     {
                         long iUserScore = data.PlayerScore != null ? data.PlayerScore.value : 0;

                         // A null callback still loads the scores but reports nothing.
                         if (OnGetUserData != null)
                         {
                             OnGetUserData.Invoke(iUserScore);
                         }
                     }
                     else
                     {
                         Debug.LogWarning("Error loading data from google server of leaderboard ID : " + leaderboardId
                         + ":: Response Status : " + data.Status);
                     }
                 }
                 else
                 {
                     Debug.LogWarning("Error loading data from google server of leaderboard ID : " + leaderboardId + " :: Invalid Data");
                 }
             });
        }


        /// <summary>
        /// Unlocks the achievement.
        /// </summary>
        /// <param name="achievementId">Achievement identifier.</param>
        public void UnlockAchievement(string achievementId)
        {
            // Reports 100 percent progress, which the platform treats as an unlock; a failure is
            // only logged.
            PlayGamesPlatform.Instance.ReportProgress(achievementId, 100.0d, (bool success) =>
            {
                if (!success) 
                {
					Debug.LogWarning ("Error unlocking achievement.");
				}
			});
        }


        /// <summary>
        /// Changes the game state.
        /// </summary>
        /// <param name="a_EGameState">A EG ame state.</param>
        void ChangeGameState(EMultiplayerSetupState a_EGameState)
        {
            // Repeating the current state does nothing, so the Aborted side effects run once per
            // entry: two OnLeftRoom calls in a row raise room-closed only once.
            if (a_EGameState == eGameState)
            {
                return;
            }
            eGameState = a_EGameState;
            DebugUtils.Log("==> User entered in state : " + eGameState, PrintStyle.TAG, DebugCategory.ALL);

            // Only Aborted has side effects, clearing the invitations and raising the room-closed
            // event; the other cases just record the state.
            switch (eGameState)
            {
                case EMultiplayerSetupState.SettingUp:
                    break;
                case EMultiplayerSetupState.Finished:
                    break;
                case EMultiplayerSetupState.SetupFailed:
                    break;
                case EMultiplayerSetupState.Aborted:
                    GetInstance.invitations.Clear();
                    MultiplayerEventManager.GetInstance().OnRoomClosed();
                    break;
                default:
                    
                    break;
            }
        }


        /// <summary>
        /// Cleanup the GPG Multiplayer design. Safe to call anytime.
        /// </summary>
        public static void Cleanup()
        {
            // Leaves the room only when the platform returns a local participant; the instance is
            // dropped either way.
            if (PlayGamesPlatform.Instance.RealTime.GetSelf() != null)
            {
                DebugUtils.Log ("Multiplayer room cleanup called.", PrintStyle.TAG, DebugCategory.ALL);
                PlayGamesPlatform.Instance.RealTime.LeaveRoom();
            }

            // The next GetInstance builds a new listener; from then on OnLeftRoom from the old
            // room sees a different instance and returns early.
            _instance = null;
        }
        #endregion


        #region Networking Utility Methods
        
        /// <summary>
        /// Returns the platform's local participant for the active room; Cleanup uses the same call
        /// to decide whether to leave.
        /// </summary>
        public Participant GetSelf()
        {
            return PlayGamesPlatform.Instance.RealTime.GetSelf();
        }


        /// <summary>
        /// Gets all participants.
        /// </summary>
        /// <returns>The participants.</returns>
        /// <param name="ignoreCurrentPlayer">If set to <c>true</c> ignore current player.</param>
        public List<Participant> GetAllParticipants(bool ignoreCurrentPlayer = false)
        {
            // The list comes straight from the platform; when asked, the local player is removed
            // from it by comparison with GetSelf.
            List<Participant> participants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();

            if (ignoreCurrentPlayer)
            {
                Participant me = GetSelf();
                participants.Remove(me);
            }
            
            return participants;
        }


        /// <summary>
        /// Gets the participant.
        /// </summary>
        /// <returns>The participant.</returns>
        /// <param name="participantId">Participant identifier.</param>
        public Participant GetParticipant(string participantId)
        {
            // Resolves an id within the active room; the callers here treat a null result as an
            // unknown sender or a departed peer.
            return PlayGamesPlatform.Instance.RealTime.GetParticipant(participantId);
        }


        /// <summary>
        /// Gets the first participant as a server of the multiplayer.
        /// </summary>
        /// <returns>The first participant.</returns>
        public Participant GetFirstParticipant()
        {
            // Needs at least one connected participant; it takes the first in the list, the same
            // one OnRoomConnected treats as host, and looks it up again by id.
            return GetParticipant(GetAllParticipants()[0].ParticipantId); 
        }
        #endregion
    }
}
