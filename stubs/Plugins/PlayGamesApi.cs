// Stands in for the Google Play Games plugin's data types (GooglePlayGames.BasicApi, .Multiplayer, .Native.PInvoke).
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// This enum has no members in this stub, while the plugin's enum lists the Google Play
    /// services status codes.
    /// </summary>
    public enum CommonStatusCodes
    {
    }

    /// <summary>
    /// Only two response values are defined here, while the plugin's enum has more, such as
    /// SuccessWithStale.
    /// </summary>
    public enum ResponseStatus
    {
        Success = 1,
        NotAuthorized = -3
    }

    public enum LeaderboardCollection
    {
        Public = 1
    }

    public enum LeaderboardStart
    {
        TopScores = 1
    }

    public enum LeaderboardTimeSpan
    {
        AllTime = 3
    }

    public class PlayerStats
    {
    }

    public class PlayGamesClientConfiguration
    {
        PlayGamesClientConfiguration() { }

        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }

    public class LeaderboardScoreData
    {
        internal LeaderboardScoreData(ResponseStatus status, IScore playerScore)
        {
            Status = status;
            PlayerScore = playerScore;
        }

        public bool Valid
        {
            get { return Status > 0; }
        }

        public ResponseStatus Status { get; private set; }

        public IScore PlayerScore { get; private set; }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    using System.Collections.Generic;

    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

    /// <summary>A player in a room; two are equal when their ids are.</summary>
    public class Participant
    {
        internal Participant(string participantId, string displayName)
        {
            ParticipantId = participantId;
            DisplayName = displayName;
        }

        public string ParticipantId { get; private set; }

        public string DisplayName { get; private set; }

        public override bool Equals(object obj)
        {
            Participant other = obj as Participant;
            return other != null && other.ParticipantId == ParticipantId;
        }

        public override int GetHashCode()
        {
            return ParticipantId == null ? 0 : ParticipantId.GetHashCode();
        }
    }

    public class Invitation
    {
        internal Invitation(string invitationId, Participant inviter)
        {
            InvitationId = invitationId;
            Inviter = inviter;
        }

        public string InvitationId { get; private set; }

        public Participant Inviter { get; private set; }
    }

    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);

        void OnRoomConnected(bool success);

        void OnLeftRoom();

        void OnParticipantLeft(Participant participant);

        void OnPeersConnected(string[] participantIds);

        void OnPeersDisconnected(string[] participantIds);

        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public interface IRealTimeMultiplayerClient
    {
        void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);

        void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);

        void ShowWaitingRoomUI();

        void AcceptFromInbox(RealTimeMultiplayerListener listener);

        void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener);

        void DeclineInvitation(string invitationId);

        void SendMessageToAll(bool reliable, byte[] data);

        void SendMessage(bool reliable, string participantId, byte[] data);

        List<Participant> GetConnectedParticipants();

        Participant GetSelf();

        Participant GetParticipant(string participantId);

        void LeaveRoom();
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}
