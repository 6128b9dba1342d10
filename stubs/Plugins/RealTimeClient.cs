// Stands in for the Google Play Games real-time multiplayer client: this game's link to the loopback room
// server (RealTimeRoom.cs); what the server says reaches the room's listener on the main loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

namespace GooglePlayGames
{
    internal class RealTimeClient : IRealTimeMultiplayerClient
    {
        readonly PlayGamesPlatform platform;
        readonly List<Participant> participants = new List<Participant>();
        readonly List<string> gone = new List<string>();
        readonly ConcurrentQueue<string[]> inbox = new ConcurrentQueue<string[]>();
        TcpClient tcp;
        StreamWriter writer;
        RealTimeMultiplayerListener listener;
        Participant self;
        string room = "", ticket = "";
        int tickets;
        bool dropped;

        internal RealTimeClient(PlayGamesPlatform platform)
        {
            this.platform = platform;
            PluginLoop.Until(Drain);
        }

        /// <summary>Joins the loopback server as the signed-in user, so invitations can reach this game.</summary>
        internal bool Connect()
        {
            if (tcp != null)
                return true;
            tcp = RealTimeRoom.Connect();
            if (tcp == null)
            {
                Debug.LogWarning("PlayGames: no real-time server on 127.0.0.1:" + RealTimeRoom.Port);
                return false;
            }
            writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
            TcpClient mine = tcp;
            StreamReader reader = new StreamReader(mine.GetStream(), Encoding.UTF8);
            Write("HELLO", platform.localUser.userName);
            try
            {
                reader.ReadLine(); // WELCOME: the server knows this game before anything else reaches it
            }
            catch (IOException)
            {
            }
            new Thread(() => Read(mine, reader)) { IsBackground = true }.Start();
            return true;
        }

        /// <summary>Closes the link (sign-out, or a new engine replacing this platform).</summary>
        internal void Disconnect(bool forGood)
        {
            Close();
            dropped = forGood;
            if (tcp != null)
                tcp.Close();
            tcp = null;
        }

        void Read(TcpClient mine, StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    inbox.Enqueue(line.Split('\t'));
            }
            catch (Exception)
            {
            }
            if (mine == tcp)
                inbox.Enqueue(new[] { "EOF" });
        }

        bool Drain()
        {
            string[] w;
            while (!dropped && inbox.TryDequeue(out w))
                Handle(w);
            return dropped;
        }

        void Handle(string[] w)
        {
            RealTimeMultiplayerListener l = listener;
            switch (w[0])
            {
                case "ROOM":
                    if (l != null && w[1] == ticket && ticket.Length > 0)
                    {
                        room = w[2];
                        ticket = "";
                        self = new Participant(w[3], platform.localUser.userName);
                    }
                    if (l != null && w[2] == room)
                        l.OnRoomSetupProgress(100f * int.Parse(w[4]) / int.Parse(w[5]));
                    break;
                case "FAILED":
                    if (l != null && w[1] == ticket)
                    {
                        Close();
                        l.OnRoomConnected(false);
                    }
                    break;
                case "CONNECTED":
                    if (l == null || w[1] != room)
                        break;
                    for (int i = 2; i + 1 < w.Length; i += 2)
                        participants.Add(new Participant(w[i], w[i + 1]));
                    Debug.Log("PlayGames: room connected: " + string.Join(", ", participants.ConvertAll(p => p.DisplayName)));
                    l.OnRoomConnected(true);
                    break;
                case "INVITE":
                    Debug.Log("PlayGames: invitation from " + w[3]);
                    // shouldAutoAccept is always false here, while the plugin passes true when the
                    // player accepted the invitation from a notification.
                    if (platform.invitationDelegate != null)
                        platform.invitationDelegate(new Invitation(w[1], new Participant(w[2], w[3])), false);
                    break;
                case "LEFT":
                    if (l != null && w[1] == room)
                    {
                        gone.Add(w[2]);
                        l.OnPeersDisconnected(new[] { w[2] });
                    }
                    break;
                case "DECLINED":
                    if (l != null && w[1] == room)
                        l.OnParticipantLeft(new Participant("", w[2]));
                    break;
                case "MSG":
                    if (l != null && w[1] == room)
                        l.OnRealTimeMessageReceived(w[2] == "1", w[3], Convert.FromBase64String(w[4]));
                    break;
                case "EOF":
                    Debug.Log("PlayGames: lost the real-time server");
                    tcp = null;
                    if (l != null && participants.Count > 0)
                    {
                        List<string> others = participants.FindAll(p => !p.Equals(self) && !gone.Contains(p.ParticipantId)).ConvertAll(p => p.ParticipantId);
                        gone.AddRange(others);
                        l.OnPeersDisconnected(others.ToArray());
                    }
                    else if (l != null)
                    {
                        Close();
                        l.OnRoomConnected(false);
                    }
                    break;
            }
        }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            Open(listener, "QUICK", variant, minOpponents, maxOpponents);
        }

        public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            // No player-picking screen opens here; the request goes straight to the loopback
            // server.
            Open(listener, "INVITE", variant, minOpponents, maxOpponents);
        }

        public void ShowWaitingRoomUI()
        {
            // Only a log line, while the plugin shows its waiting-room screen.
            Debug.Log("PlayGames: waiting room");
        }

        public void AcceptFromInbox(RealTimeMultiplayerListener listener)
        {
            // No inbox screen opens here; the request goes straight to the loopback server.
            Open(listener, "INBOX");
        }

        public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener)
        {
            Open(listener, "ACCEPT", invitationId);
        }

        public void DeclineInvitation(string invitationId)
        {
            if (Connect())
                Write("DECLINE", invitationId);
        }

        public void SendMessageToAll(bool reliable, byte[] data)
        {
            SendMessage(reliable, "*", data);
        }

        public void SendMessage(bool reliable, string participantId, byte[] data)
        {
            // Unreliable messages travel on the same TCP link as reliable ones here, so they are
            // never dropped or reordered, unlike the plugin's unreliable delivery.
            if (self != null && tcp != null && participantId != self.ParticipantId)
                Write("SEND", room, reliable ? 1 : 0, participantId, Convert.ToBase64String(data));
        }

        /// <summary>The room's participants in join order, those that left excepted.</summary>
        public List<Participant> GetConnectedParticipants()
        {
            // The plugin sorts this list by participant id, so every peer sees the same order;
            // this stub keeps the order the server listed.
            return participants.FindAll(p => !gone.Contains(p.ParticipantId));
        }

        public Participant GetSelf()
        {
            return self;
        }

        public Participant GetParticipant(string participantId)
        {
            return participants.Find(p => p.ParticipantId == participantId);
        }

        /// <summary>Leaves the room at once, tells its listener, and the others through the server.</summary>
        public void LeaveRoom()
        {
            if (listener == null)
                return;
            RealTimeMultiplayerListener left = listener;
            if (tcp != null)
                Write("LEAVE");
            Close();
            Debug.Log("PlayGames: left the room");
            // OnLeftRoom runs before LeaveRoom returns here, while the plugin calls it once
            // leaving the room has completed.
            left.OnLeftRoom();
        }

        void Open(RealTimeMultiplayerListener listener, string kind, params object[] args)
        {
            if (this.listener != null)
                LeaveRoom();
            this.listener = listener;
            self = new Participant("", platform.localUser.userName);
            ticket = (++tickets).ToString();
            if (!Connect())
            {
                Close();
                PluginLoop.Post(() => listener.OnRoomConnected(false));
                return;
            }
            List<object> line = new List<object> { ticket };
            line.AddRange(args);
            Write(kind, line.ToArray());
        }

        void Close()
        {
            listener = null;
            self = null;
            room = ticket = "";
            participants.Clear();
            gone.Clear();
        }

        void Write(string kind, params object[] args)
        {
            try
            {
                writer.WriteLine(kind + (args.Length > 0 ? "\t" + string.Join("\t", args) : ""));
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayGames: real-time server unreachable: " + e.Message);
            }
        }
    }
}
