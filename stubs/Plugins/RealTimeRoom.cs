// Stands in for the Google Play Games real-time server: rooms on loopback (127.0.0.1, port PLAYGAMES_PORT) shared
// by the games on this machine; the first game to need it hosts it. One tab-separated line a message:
// games send HELLO name | QUICK ticket variant min max | INVITE ticket variant min max | ACCEPT ticket room |
// INBOX ticket | DECLINE room | SEND room reliable to|* base64 | LEAVE; the server answers WELCOME | ROOM ticket room pid
// count needed | FAILED ticket | CONNECTED room (pid name)... | INVITE room pid name | LEFT room pid |
// DECLINED room name | MSG room reliable sender base64.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GooglePlayGames
{
    /// <summary>
    /// Whichever game first fails to reach the port hosts the server inside its own process, and
    /// Connect makes up to three attempts to reach or host it. A listener thread accepts each
    /// connection and gives it its own thread, which reads tab-separated lines and changes all
    /// rooms and games under a lock on the server. QUICK joins the first unconnected quick room of
    /// the same variant that has space, or else makes a new one; needed and max are the requested
    /// min and max plus one. Each join sends ROOM to every member. Once the member count reaches
    /// needed, the room is marked connected and every member gets CONNECTED with all pids and
    /// names. Leaving, through LEAVE, a new request or a dropped connection, sends LEFT in a
    /// connected room and refreshed ROOM counts otherwise, and a room with no members left is
    /// removed.
    /// </summary>
    internal class RealTimeRoom
    {
        class Game
        {
            public string name = "";
            public StreamWriter writer;
            public Room room;
            public string pid;
            public readonly List<Room> invites = new List<Room>();
        }

        class Room
        {
            public int id, needed, max, joined;
            public uint variant;
            public bool quick, connected;
            public readonly List<Game> members = new List<Game>();
        }

        static RealTimeRoom hosted;
        readonly TcpListener listener;
        readonly List<Game> games = new List<Game>();
        readonly List<Room> rooms = new List<Room>();
        int nextRoom;

        public static int Port
        {
            get
            {
                int port;
                return int.TryParse(Environment.GetEnvironmentVariable("PLAYGAMES_PORT"), out port) ? port : 27780;
            }
        }

        /// <summary>Connects to the room server on the port, hosting it in this process when none answers.</summary>
        public static TcpClient Connect()
        {
            int port = Port;
            for (int attempt = 0; attempt < 3; attempt++)
            {
                try
                {
                    return new TcpClient("127.0.0.1", port);
                }
                catch (SocketException)
                {
                }
                try
                {
                    hosted = new RealTimeRoom(port);
                    UnityEngine.Debug.Log("PlayGames: hosting the real-time server on 127.0.0.1:" + port);
                }
                catch (SocketException)
                {
                }
            }
            return null;
        }

        RealTimeRoom(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            Game game = new Game { writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
            lock (this)
                games.Add(game);
            try
            {
                StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                    lock (this)
                        Handle(game, line.Split('\t'));
            }
            catch (Exception)
            {
            }
            lock (this)
            {
                Leave(game);
                games.Remove(game);
            }
            client.Close();
        }

        void Handle(Game game, string[] w)
        {
            switch (w[0])
            {
                case "HELLO":
                    game.name = w[1];
                    Send(game, "WELCOME");
                    break;
                case "QUICK":
                    Leave(game);
                    Room quick = rooms.FirstOrDefault(r => r.quick && !r.connected && r.variant == uint.Parse(w[2]) && r.members.Count < r.max);
                    Join(game, w[1], quick ?? NewRoom(true, w));
                    break;
                case "INVITE":
                    Leave(game);
                    Room room = NewRoom(false, w);
                    Join(game, w[1], room);
                    foreach (Game other in games.Where(g => g != game && g.name.Length > 0))
                    {
                        other.invites.Add(room);
                        Send(other, "INVITE", room.id, game.pid, game.name);
                    }
                    break;
                case "ACCEPT":
                case "INBOX":
                    Leave(game);
                    Room invited = game.invites.LastOrDefault(r => w[0] == "INBOX" || r.id.ToString() == w[2]);
                    if (invited != null && rooms.Contains(invited) && !invited.connected && invited.members.Count < invited.max)
                        Join(game, w[1], invited);
                    else
                        Send(game, "FAILED", w[1]);
                    game.invites.Remove(invited);
                    break;
                case "DECLINE":
                    Room declined = game.invites.FirstOrDefault(r => r.id.ToString() == w[1]);
                    game.invites.Remove(declined);
                    if (declined != null)
                        foreach (Game member in declined.members)
                            Send(member, "DECLINED", declined.id, game.name);
                    break;
                case "SEND":
                    if (game.room != null && game.room.id.ToString() == w[1])
                        foreach (Game member in game.room.members.Where(m => m != game && (w[3] == "*" || m.pid == w[3])))
                            Send(member, "MSG", game.room.id, w[2], game.pid, w[4]);
                    break;
                case "LEAVE":
                    Leave(game);
                    break;
            }
        }

        Room NewRoom(bool quick, string[] w)
        {
            Room room = new Room { id = ++nextRoom, quick = quick, variant = uint.Parse(w[2]), needed = int.Parse(w[3]) + 1, max = int.Parse(w[4]) + 1 };
            rooms.Add(room);
            return room;
        }

        void Join(Game game, string ticket, Room room)
        {
            game.room = room;
            game.pid = "p" + (++room.joined) + "_" + game.name;
            room.members.Add(game);
            foreach (Game member in room.members)
                Send(member, "ROOM", member == game ? ticket : "", room.id, member.pid, room.members.Count, room.needed);
            if (room.members.Count < room.needed)
                return;
            room.connected = true;
            List<object> line = new List<object> { room.id };
            foreach (Game member in room.members)
                line.AddRange(new object[] { member.pid, member.name });
            foreach (Game member in room.members)
                Send(member, "CONNECTED", line.ToArray());
        }

        void Leave(Game game)
        {
            Room room = game.room;
            if (room == null)
                return;
            game.room = null;
            room.members.Remove(game);
            if (room.members.Count == 0)
                rooms.Remove(room);
            foreach (Game member in room.members)
                if (room.connected)
                    Send(member, "LEFT", room.id, game.pid);
                else
                    Send(member, "ROOM", "", room.id, member.pid, room.members.Count, room.needed);
        }

        static void Send(Game game, string kind, params object[] args)
        {
            try
            {
                game.writer.WriteLine(kind + "\t" + string.Join("\t", args));
            }
            catch (Exception)
            {
            }
        }
    }
}
