// Stands in for the Google Play Games real-time multiplayer client: a room of this player alone, waiting for opponents.
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

namespace GooglePlayGames
{
    internal class RealTimeClient : IRealTimeMultiplayerClient
    {
        readonly PlayGamesPlatform platform;
        readonly List<Participant> participants = new List<Participant>();
        RealTimeMultiplayerListener listener;
        Participant self;
        int room;
        uint needed;

        internal RealTimeClient(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            Open(minOpponents, listener, "quick game (variant " + variant + ", " + (minOpponents + 1) + "-" + (maxOpponents + 1) + " players)");
        }

        public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            Open(minOpponents, listener, "room by invitation (variant " + variant + ", no one to invite)");
        }

        public void ShowWaitingRoomUI()
        {
            Debug.Log("PlayGames: waiting room, " + participants.Count + " of " + needed + " players");
        }

        public void AcceptFromInbox(RealTimeMultiplayerListener listener)
        {
            Debug.Log("PlayGames: invitation inbox is empty");
            PluginLoop.Post(() => listener.OnRoomConnected(false));
        }

        public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener)
        {
            Debug.Log("PlayGames: no invitation '" + invitationId + "'");
            PluginLoop.Post(() => listener.OnRoomConnected(false));
        }

        public void DeclineInvitation(string invitationId)
        {
            Debug.Log("PlayGames: invitation '" + invitationId + "' declined");
        }

        public void SendMessageToAll(bool reliable, byte[] data)
        {
        }

        public void SendMessage(bool reliable, string participantId, byte[] data)
        {
        }

        public List<Participant> GetConnectedParticipants()
        {
            return new List<Participant>(participants);
        }

        public Participant GetSelf()
        {
            return self;
        }

        public Participant GetParticipant(string participantId)
        {
            return participants.Find(p => p.ParticipantId == participantId);
        }

        /// <summary>Leaves the room at once and tells its listener.</summary>
        public void LeaveRoom()
        {
            if (self == null)
                return;
            RealTimeMultiplayerListener left = listener;
            Close();
            Debug.Log("PlayGames: left the room");
            left.OnLeftRoom();
        }

        void Open(uint minOpponents, RealTimeMultiplayerListener listener, string what)
        {
            Close();
            this.listener = listener;
            needed = minOpponents + 1;
            self = new Participant("p_" + platform.localUser.userName, platform.localUser.userName);
            participants.Add(self);
            Debug.Log("PlayGames: " + what + ", waiting for opponents");
            int r = room;
            PluginLoop.Post(() =>
            {
                if (room == r)
                    listener.OnRoomSetupProgress(100f * participants.Count / needed);
            });
        }

        void Close()
        {
            room++;
            listener = null;
            self = null;
            participants.Clear();
        }
    }
}
