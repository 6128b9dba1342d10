/*
 * Drives the game through multiplayer matches against scripted opponents. Each Peer opens its own
 * TCP connection to the room server on the port the constructor reserves, sends tab-separated
 * commands and reads tab-separated lines on a background thread. Peer.Expect and the static Until
 * step the game with Host.Frame while they wait, so the game's room handlers run between checks.
 * Game packets are a kind byte followed by 4-byte ints, base64-encoded inside SEND and MSG lines.
 * Helpers build rooms where either the game or Bob is the first participant and host, and disposal
 * resets the environment variables and static race state the tests change.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Multiplayer races: the game plays one side, a second game is played by a Peer on the stand-in room.</summary>
public class MultiplayerTests : GameTest, IDisposable
{
    /// <summary>A second game on the room server, speaking its line protocol (see stubs/Plugins/RealTimeRoom.cs).</summary>
    protected class Peer : IDisposable
    {
        readonly TcpClient tcp;
        readonly StreamWriter writer;
        /// <summary>
        /// Each received line, split on tabs; the reader thread fills it and Expect drains it, so
        /// lines of other kinds taken while waiting are consumed and lost.
        /// </summary>
        readonly BlockingCollection<string[]> lines = new BlockingCollection<string[]>();
        /// <summary>
        /// Room and Id come from the latest ROOM line with a non-empty second field; Packet sends
        /// into Room, so it stays empty until Expect has seen such a line.
        /// </summary>
        public string Room = "", Id = "";

        public Peer(string name)
        {
            // The port comes from the test-class constructor; int.Parse throws if the variable is
            // unset.
            tcp = new TcpClient("127.0.0.1", int.Parse(Environment.GetEnvironmentVariable("PLAYGAMES_PORT")));
            // UTF8Encoding(false) writes no byte-order mark, so the first command arrives as plain
            // text; AutoFlush sends each line at once instead of buffering it.
            writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
            var reader = new StreamReader(tcp.GetStream());
            new Thread(() =>
            {
                // Reads until the stream ends; the exception from a socket closed by Dispose is
                // swallowed, so the background thread just stops.
                try { string l; while ((l = reader.ReadLine()) != null) lines.Add(l.Split('\t')); } catch (Exception) { }
            }) { IsBackground = true }.Start();
            // The constructor returns only after WELCOME, so a Peer is greeted before any test
            // sends through it.
            Send("HELLO", name);
            Expect("WELCOME");
        }

        /// <summary>
        /// Fields are joined with tabs and written as one line, each argument giving its text
        /// through ToString.
        /// </summary>
        public void Send(params object[] w) { writer.WriteLine(string.Join("\t", w)); }

        /// <summary>Sends a game packet (type byte, then ints) to one participant or "*".</summary>
        public void Packet(string to, char kind, params int[] ints)
        {
            // Example: kind 'B' with int 2 gives 5 bytes, the byte of 'B' followed by the int's
            // four bytes in BitConverter's machine order.
            byte[] data = new[] { (byte)kind }.Concat(ints.SelectMany(BitConverter.GetBytes)).ToArray();
            // The target is a participant id such as p1_Ann, or * for everyone in Room.
            Send("SEND", Room, 1, to, Convert.ToBase64String(data));
        }

        /// <summary>Runs game frames until the server sends a line of that kind; returns it.</summary>
        public string[] Expect(string kind)
        {
            // Up to 300 rounds, each draining whatever has arrived with a 5 ms wait per take, then
            // stepping one game frame so the game can answer.
            for (int i = 0; i < 300; i++)
            {
                string[] w;
                while (lines.TryTake(out w, 5))
                {
                    // ROOM lines are noted even while another kind is awaited, so Room and Id stay
                    // current.
                    if (w[0] == "ROOM" && w[1].Length > 0) { Room = w[2]; Id = w[3]; }
                    if (w[0] == kind) return w;
                }
                Host.Frame();
            }
            // Reached after 300 rounds without a line of the wanted kind.
            throw new Exception("no " + kind + " from the room server");
        }

        /// <summary>The data of the next game packet of that kind.</summary>
        public byte[] ExpectPacket(char kind)
        {
            // MSG lines carry the base64 packet in field 4; packets of other kinds are skipped,
            // and each Expect call still throws after 300 rounds with no MSG.
            while (true)
            {
                byte[] data = Convert.FromBase64String(Expect("MSG")[4]);
                if (data[0] == kind) return data;
            }
        }

        /// <summary>
        /// Closing the socket is how tests make Bob drop out mid-race; the reader thread ends then.
        /// </summary>
        public void Dispose() { tcp.Close(); }
    }

    public MultiplayerTests()
    {
        // Binding port 0 lets the OS choose a free port; the listener is stopped straight away so
        // the room server can take that port from PLAYGAMES_PORT.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        Environment.SetEnvironmentVariable("PLAYGAMES_PORT", ((IPEndPoint)l.LocalEndpoint).Port.ToString());
        l.Stop();
        // The game's own player name; assertions expect ids such as p1_Ann and p3_Ann.
        Environment.SetEnvironmentVariable("PLAYER_NAME", "Ann");
    }

    /// <summary>Runs frames, giving the room's threads real time, until the condition holds.</summary>
    protected static void Until(Func<bool> ok)
    {
        // At most 500 tries of a 2 ms sleep plus one frame; the sleep gives the socket and reader
        // threads real time that frames alone do not.
        for (int i = 0; i < 500 && !ok(); i++)
        {
            Thread.Sleep(2);
            Host.Frame();
        }
        // Checks once more, so a condition that never held fails the test here.
        Assert.True(ok());
    }

    protected void Shows(string text)
    {
        Until(() => Look().Contains(text));
    }

    void IDisposable.Dispose()
    {
        // Calls the inherited Dispose, since an explicit interface implementation cannot be called
        // by its simple name, then clears the environment and the static level and race flag the
        // tests set.
        Dispose();
        Environment.SetEnvironmentVariable("PLAYER_NAME", null);
        Environment.SetEnvironmentVariable("PLAYGAMES_PORT", null);
        GameVars.LevelNo = 1;
        FlyingJattMultiplayer.IsRaceStarted = false;
    }

    static FlyingJattMultiplayer Game { get { return FlyingJattMultiplayer.GetInstance; } }

    /// <summary>Starts the game, collects the daily reward and opens the multiplayer lobby (signing in).</summary>
    protected void OpenLobby()
    {
        Start();
        Do("click COLLECT");
        Do("click Multiplayer");
    }

    /// <summary>Signs in, opens the lobby, picks the race kind and creates a quick match, which the server has opened.</summary>
    protected void QuickMatch(string kind)
    {
        OpenLobby();
        Do("toggle " + kind);
        CreateMatch();
    }

    /// <summary>Creates a quick match of the chosen kind, which the server has opened.</summary>
    protected void CreateMatch()
    {
        // Console output is captured because the sign that the room was set up is the Room Setup
        // progress log line; the old writer is put back afterwards.
        TextWriter was = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        Do("click CreateMatch");
        Until(() => log.ToString().Contains("Room Setup progress"));
        Console.SetOut(was);
    }

    /// <summary>A 1 on 1 room of the game and Bob, connected, with Bob's character (2) sent to the host.</summary>
    protected Peer Room1on1()
    {
        QuickMatch("1 on 1");
        Assert.Contains("\"Waiting for players to connect...\"", Look());
        var bob = new Peer("Bob");
        // The game created its room first, so CONNECTED lists Ann as p1 and Bob as p2, as id and
        // name pairs from field 2 on.
        bob.Send("QUICK", 1, (int)EMultiplayerGameMode.Mode_1V1_LevelEnd, 1, 1);
        string[] connected = bob.Expect("CONNECTED");
        Assert.Equal(new[] { "p1_Ann", "Ann", "p2_Bob", "Bob" }, connected.Skip(2));
        // Waits until the game itself has registered both participants, not only the server.
        Until(() => Game.networkPlayerData.Count == 2);
        return bob;
    }

    [Fact]
    public void QuickOneOnOneExchangesCharactersAndLevelThenLoadsTheRace()
    {
        using (Peer bob = Room1on1())
        {
            // Bob's character 2 goes to the game, which as host answers with the level packet.
            bob.Packet("p1_Ann", 'B', 2);
            // Layout as asserted: the int at byte 1 is 1, at byte 5 the mode, at byte 13 Bob's
            // character, then one int per level-end entry; e.g. a count of 5 gives 1 + 8 + 8 + 20
            // = 37 bytes.
            byte[] level = bob.ExpectPacket('A');
            Assert.Equal(1, BitConverter.ToInt32(level, 1));
            Assert.Equal((int)EMultiplayerGameMode.Mode_1V1_LevelEnd, BitConverter.ToInt32(level, 5));
            Assert.Equal(2, BitConverter.ToInt32(level, 13));
            Assert.Equal(1 + 8 + 8 + 4 * GameConst.Settings.LevelEndBasedLevelCount, level.Length);
            Until(() => Application.loadedLevelName == "Multiplayer");
        }
    }

    /// <summary>Bob waits in a 1 on 1 room, the game joins it, Bob (the host) sends the level of flat tiles and starts the race.</summary>
    protected Peer RaceHostedByBob()
    {
        OpenLobby();
        Do("toggle 1 on 1");
        var bob = new Peer("Bob");
        bob.Send("QUICK", 1, (int)EMultiplayerGameMode.Mode_1V1_LevelEnd, 1, 1);
        // Bob waits for his ROOM before the game creates its match, so Bob is p1 and host, the
        // reverse of Room1on1.
        bob.Expect("ROOM");
        Do("click CreateMatch");
        Assert.Equal(new[] { "p1_Bob", "Bob", "p2_Ann", "Ann" }, bob.Expect("CONNECTED").Skip(2));
        // The game sends its own character first.
        bob.ExpectPacket('B');
        // Same layout as the level packet the game sends in the test above: 1, the mode, then 2
        // and otherwise zeros.
        bob.Packet("*", 'A', 1, (int)EMultiplayerGameMode.Mode_1V1_LevelEnd, 2, 0, 0, 0, 0, 0, 0);
        Until(() => Look().Contains("[Ready]"));
        // Bob marks himself ready before the game clicks Ready; the game then sends its own 'C',
        // and Bob's 'F' starts the race.
        bob.Packet("*", 'C');
        Do("click Ready");
        bob.ExpectPacket('C');
        bob.Packet("*", 'F');
        Until(() => FlyingJattMultiplayer.IsRaceStarted);
        return bob;
    }

    [Fact]
    public void QuickOneOnOneRaceIsWonAtTheLevelEndAndPaysTheReward()
    {
        using (Peer bob = RaceHostedByBob())
        {
            // NetworkPlayer1 is Bob's runner, labelled with his name.
            GameObject me = GameObject.Find("MyRunner"), other = GameObject.Find("NetworkPlayer1");
            Assert.Equal("Bob", other.GetComponentInChildren<UnityEngine.UI.Text>().text);
            // A position packet is 17 bytes: kind, x as a float over the first int's four bytes,
            // two more ints, and the animation id at byte 13; here x becomes 30 with animation 1.
            byte[] position = Packet('D', 0, 0, 0, 1);
            BitConverter.GetBytes(30f).CopyTo(position, 1);
            // Sent by hand rather than through Peer.Packet so the third field can be 0.
            bob.Send("SEND", bob.Room, 0, "*", Convert.ToBase64String(position));
            bob.ExpectPacket('D');
            Do("wait 2");
            // Two seconds later Bob's runner is past 20 on its way to the 30 sent.
            Assert.True(other.transform.position.x > 20);
            Do("click Pause");
            Assert.Contains("[MultiplayerPausePanel]", Look());
            Do("click Resume");
            Assert.DoesNotContain("[MultiplayerPausePanel]", Look());
            // Twenty more seconds carry the game's runner past x = 100 to the level end; its 'E'
            // packet has 0 as its first int.
            Do("wait 20");
            Until(() => Look().Contains("[MultiplayerScore]"));
            Assert.True(me.transform.position.x > 100);
            Assert.Equal(0, BitConverter.ToInt32(bob.ExpectPacket('E'), 1));
            string look = Look();
            Assert.Contains("\"You Won !\"", look);
            Assert.Contains("\"Players Rank / 1. Ann / 2. Bob / \"", look);
            Assert.Contains("\"Your Reward : 200\"", look);
            int picked = me.GetComponent<PlayerMovement>().CollectedCoins;
            // The score screen is opened again through the screen manager before Back is clicked.
            Privador.UI.UIScreenManager.Instance.GoToScreen(Privador.UI.UIEnums.UIScreenID.MultiplayerScore);
            Do("click Back");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            // The total is 50 plus the 200 reward plus the coins picked up; e.g. 12 picked coins
            // show Blossom: 262.
            Assert.Contains("\"Blossom: " + (50 + 200 + picked) + "\"", Look());
        }
    }

    [Fact]
    public void TheOtherFinishingFirstIsALossBeforeTheStandingsRefresh()
    {
        using (Peer bob = RaceHostedByBob())
        {
            byte[] position = Packet('D', 0, 0, 0, 1);
            // Bob reports x = 300 and sends 'E' before the game's runner reaches the end, so the
            // game ranks second.
            BitConverter.GetBytes(300f).CopyTo(position, 1);
            bob.Send("SEND", bob.Room, 1, "*", Convert.ToBase64String(position));
            bob.Packet("*", 'E', 0);
            Until(() => Look().Contains("[MultiplayerScore]"));
            Assert.Contains("\"You Lost !\"", Look());
            Assert.Contains("\"Players Rank / 1. Bob / 2. Ann / \"", Look());
        }
    }

    [Fact]
    public void QuittingMidRaceEndsTheRaceForTheOther()
    {
        using (Peer bob = RaceHostedByBob())
        {
            // Bob reports one position so the game has seen him racing, then his socket closes
            // with no LEAVE.
            bob.Packet("*", 'D', 0, 0, 0, 1);
            Do("wait 2");
            bob.Dispose();
            Until(() => Look().Contains("[MultiplayerScore]"));
            Assert.Contains("\"You Won !\"", Look());
            // Bob, p1 as host, stays in networkPlayerData, marked DROPPED.
            Assert.Equal(EPlayerGameState.DROPPED, Game.networkPlayerData["p1_Bob"].playerState);
        }
    }

    [Fact]
    public void TheLoserIsPaidOnceWhenTheWinnerLeavesAfterTheRace()
    {
        using (Peer bob = RaceHostedByBob())
        {
            // Picked-up coins show the race is under way before Bob ends it.
            Until(() => GameObject.Find("MyRunner").GetComponent<PlayerMovement>().CollectedCoins > 0);
            byte[] end = Packet('D', 0, 0, 0, 1);
            // x = 121 puts Bob ahead, and the standings list him first before his 'E' arrives.
            BitConverter.GetBytes(121f).CopyTo(end, 1);
            bob.Send("SEND", bob.Room, 0, "*", Convert.ToBase64String(end));
            Until(() => Game.PlayerStandings.Contains("1. Bob"));
            bob.Packet("*", 'E', 0);
            Shows("\"You Lost !\"");
            // The total after the loss is the baseline; the final assert shows Bob's later drop
            // pays nothing more, checked one second after DROPPED.
            long coins = PlayerProfiler.GetInstance.GetTotalCoins();
            bob.Dispose();
            Until(() => Game.networkPlayerData["p1_Bob"].playerState == EPlayerGameState.DROPPED);
            Do("wait 1");
            Assert.Equal(coins, PlayerProfiler.GetInstance.GetTotalCoins());
        }
    }

    [Fact]
    public void KnockoutKnocksTheLastOutEachPeriodUntilOneIsLeft()
    {
        Start();
        // A 3-second knockout period brings the eliminations within the test's waits; it is set
        // back to 50 at the end.
        GameConst.Settings.MultiplayerTime_Knockout = 3;
        Do("click COLLECT");
        Do("click Multiplayer");
        using (var bob = new Peer("Bob"))
        using (var cy = new Peer("Cy"))
        {
            WaitInKnockout(bob, cy);
            RaceKnockout(bob);
            // Bob is p1 and host, Cy p2, the game p3_Ann; Cy at 500 and Bob at 400 leave the game
            // last, so it goes out in the first period.
            SendPlace(cy, 500f);
            SendPlace(bob, 400f);
            Shows("\"You are knocked out! Watching the others.\"");
            Assert.Equal(EPlayerGameState.KNOCKOUT, Game.networkPlayerData["p3_Ann"].playerState);
            // Once knocked out, the camera follows NetworkPlayer2 instead of the game's own
            // runner.
            Assert.Equal(GameObject.Find("NetworkPlayer2"), Camera.main.GetComponent<PlayerCameraFollow>().target);
            // A later period knocks Bob out, leaving Cy alone and ending the race.
            Until(() => Look().Contains("[MultiplayerScore]"));
            Assert.Equal(EPlayerGameState.KNOCKOUT, Game.networkPlayerData["p1_Bob"].playerState);
            Assert.Contains("\"You Lost !\"", Look());
            Assert.Contains("\"Players Rank / 1. Cy / 2. Bob KnockedOut / 3. Ann KnockedOut / \"", Look());
        }
        GameConst.Settings.MultiplayerTime_Knockout = 50;
    }

    /// <summary>Bob opens a knockout match for three and Cy joins it.</summary>
    static void WaitInKnockout(Peer bob, Peer cy)
    {
        int knockout = (int)EMultiplayerGameMode.Mode_Knockout;
        // Both peers ask for the knockout mode with 3 as the last field; Bob receives his ROOM
        // before Cy sends, which fixes their order.
        bob.Send("QUICK", 1, knockout, 2, 3);
        bob.Expect("ROOM");
        cy.Send("QUICK", 1, knockout, 1, 3);
        cy.Expect("ROOM");
    }

    /// <summary>This game creates the knockout match the peers wait in, takes the host's level (a leaving peer leaves then), and starts racing.</summary>
    void RaceKnockout(Peer host, Peer leaving = null)
    {
        Do("click CreateMatch");
        host.Expect("CONNECTED");
        // Knockout level packet from the host, with every int after the mode zero.
        host.Packet("*", 'A', 1, (int)EMultiplayerGameMode.Mode_Knockout, 0, 0, 0, 0, 0, 0, 0, 0);
        // Sent right after the level, so the leaving peer is gone before the race objects exist.
        if (leaving != null) leaving.Send("LEAVE");
        Until(() => Look().Contains("[Ready]"));
        Do("click Ready");
        host.Packet("*", 'F');
        Until(() => FlyingJattMultiplayer.IsRaceStarted);
    }

    [Fact]
    public void ARacerLeavingBeforeTheRaceObjectsExistIsDroppedAndStaysDropped()
    {
        OpenLobby();
        using (var bob = new Peer("Bob"))
        using (var cy = new Peer("Cy"))
        {
            WaitInKnockout(bob, cy);
            RaceKnockout(bob, cy);
            Until(() => Game.PlayerStandings.Contains("Cy Disconnected"));
        }
    }

    static void SendPlace(Peer peer, float x)
    {
        // Same 17-byte position shape as in the race tests: x at bytes 1 to 4, animation id 1.
        byte[] place = Packet('D', 0, 0, 0, 1);
        BitConverter.GetBytes(x).CopyTo(place, 1);
        peer.Send("SEND", peer.Room, 1, "*", Convert.ToBase64String(place));
    }

    [Fact]
    public void AKnockedOutRacerFinishesTheRaceOnce()
    {
        Start();
        GameConst.Settings.MultiplayerTime_Knockout = 3;
        Do("click COLLECT");
        Do("click Multiplayer");
        // Created outside the using block so the log can still be checked after Bob is disposed.
        var log = new StringWriter();
        using (var bob = new Peer("Bob"))
        {
            int knockout = (int)EMultiplayerGameMode.Mode_Knockout;
            // Only Bob and the game race; Bob reporting 500 leaves the game last, so it is knocked
            // out.
            bob.Send("QUICK", 1, knockout, 1, 3);
            bob.Expect("ROOM");
            RaceKnockout(bob);
            SendPlace(bob, 500f);
            TextWriter console = Console.Out;
            Console.SetOut(log);
            // The extra second after the score screen would show a second OnRaceFinished; the
            // console is restored even if the wait fails.
            try { Until(() => Look().Contains("[MultiplayerScore]")); Host.Run(1f); }
            finally { Console.SetOut(console); }
        }
        GameConst.Settings.MultiplayerTime_Knockout = 50;
        Assert.Contains("\"You Lost !\"", Look());
        Assert.Single(Regex.Matches(log.ToString(), "OnRaceFinished called"));
    }

    [Fact]
    public void AbortOnTheWaitingPageLeavesTheRoom()
    {
        QuickMatch("1 on 1");
        using (var bob = new Peer("Bob"))
        {
            // Ok on the waiting page leaves the game's room; after half a real second for that to
            // reach the server, Bob's QUICK gets a room with field 4 at 1 where he is p1.
            Do("click Ok");
            Assert.DoesNotContain("Waiting for players", Look());
            Thread.Sleep(500);
            bob.Send("QUICK", 1, (int)EMultiplayerGameMode.Mode_1V1_LevelEnd, 1, 1);
            Assert.Equal("1", bob.Expect("ROOM")[4]);
            Assert.Equal("p1_Bob", bob.Id);
        }
    }

    [Fact]
    public void TheLastRoomsLateLeaveLeavesTheNextGameAlone()
    {
        QuickMatch("1 on 1");
        // Keeps the first room's handler so its OnLeftRoom can be called once a second room is
        // running.
        Privador.GPGMultiplayerHandler last = Privador.GPGMultiplayerHandler.GetInstance;
        Do("click Ok");
        CreateMatch();
        using (var bob = new Peer("Bob"))
        {
            bob.Send("QUICK", 1, (int)EMultiplayerGameMode.Mode_1V1_LevelEnd, 1, 1);
            bob.Expect("CONNECTED");
            Until(() => Game.networkPlayerData.Count == 2);
            // A late leave from the aborted room must neither abort the new match nor drop Bob.
            last.OnLeftRoom();
            Do("wait 1");
            Assert.DoesNotContain("Game Aborted", Look());
            Assert.Equal(2, Game.networkPlayerData.Count);
        }
    }

    [Fact]
    public void InvitationIsShownAndAcceptedOrDeclined()
    {
        OpenLobby();
        Do("toggle 1 on 1");
        using (var bob = new Peer("Bob"))
        {
            // The first INVITE field is 1 here and 2 for the second invite; the DECLINED line
            // names Ann in field 2.
            bob.Send("INVITE", 1, (int)EMultiplayerGameMode.Mode_1V1_LevelEnd, 1, 1);
            bob.Expect("ROOM");
            Shows("\"You recieved game joining invitation from Bob\"");
            Do("click No");
            Assert.Equal("Ann", bob.Expect("DECLINED")[2]);

            bob.Send("INVITE", 2, (int)EMultiplayerGameMode.Mode_1V1_LevelEnd, 1, 1);
            bob.Expect("ROOM");
            Shows("\"You recieved game joining invitation from Bob\"");
            Do("click Yes");
            Assert.Contains("\"Waiting for players to connect...\"", Look());
            Assert.Equal(new[] { "p1_Bob", "Bob", "p2_Ann", "Ann" }, bob.Expect("CONNECTED").Skip(2));
            // Joining makes the game send its character packet: kind byte plus one int, 5 bytes.
            byte[] character = bob.ExpectPacket('B');
            Assert.Equal(5, character.Length);
        }
    }

    [Fact]
    public void InvitingShowsTheRejection()
    {
        OpenLobby();
        using (var bob = new Peer("Bob"))
        {
            Do("click CreateGameWithInvitation");
            // The INVITE line names Ann as inviter in field 3, and DECLINE sends field 1 back.
            string[] invite = bob.Expect("INVITE");
            Assert.Equal("Ann", invite[3]);
            bob.Send("DECLINE", invite[1]);
            Shows("\"You invitation of game joining got rejected by Bob\"");
        }
    }

    [Fact]
    public void AcceptInvitationsJoinsAWaitingInvitation()
    {
        OpenLobby();
        using (var bob = new Peer("Bob"))
        {
            bob.Send("INVITE", 1, (int)EMultiplayerGameMode.Mode_Knockout, 1, 3);
            bob.Expect("ROOM");
            Shows("invitation from Bob");
            Do("click AcceptInvitations");
            Assert.Equal(new[] { "p1_Bob", "Bob", "p2_Ann", "Ann" }, bob.Expect("CONNECTED").Skip(2));
        }
    }

    [Fact]
    public void OtherPlayerLeavingBeforeTheRaceShowsTheAbort()
    {
        using (Peer bob = Room1on1())
        {
            bob.Send("LEAVE");
            Shows("\"Game Aborted by the other player.\"");
        }
    }

    /// <summary>
    /// Same bytes as Peer.Packet, for packets handed to the game directly or sent by hand.
    /// </summary>
    static byte[] Packet(char kind, params int[] ints)
    {
        return new[] { (byte)kind }.Concat(ints.SelectMany(BitConverter.GetBytes)).ToArray();
    }

    [Fact]
    public void PacketsAreParsedAndBadOnesRejected()
    {
        using (Peer bob = Room1on1())
        {
            var bobData = Game.networkPlayerData["p2_Bob"];
            // Direct calls skip the socket. A valid 'B' sets the character; a negative character,
            // a 2-byte packet and a sender not in the room all leave it at 3.
            Game.OnRealTimeMessageRecievedEvent("p2_Bob", "Bob", Packet('B', 3));
            Assert.Equal(3, bobData.selectedCharacter);
            Game.OnRealTimeMessageRecievedEvent("p2_Bob", "Bob", Packet('B', -1));
            Game.OnRealTimeMessageRecievedEvent("p2_Bob", "Bob", new byte[] { (byte)'B', 1 });
            Game.OnRealTimeMessageRecievedEvent("p9_Eve", "Eve", Packet('B', 4));
            Assert.Equal(3, bobData.selectedCharacter);

            Game.OnRealTimeMessageRecievedEvent("p2_Bob", "Bob", Packet('C'));
            Assert.Equal(EPlayerGameState.READY, bobData.playerState);

            byte[] position = Packet('D', 0, 0, 0, 7);
            BitConverter.GetBytes(12.5f).CopyTo(position, 1);
            Game.OnRealTimeMessageRecievedEvent("p2_Bob", "Bob", position);
            Assert.Equal(12.5f, bobData.playerPosition.x);
            Assert.Equal(7, bobData.animationId);
            // A 13-byte position, lacking the animation id, is ignored.
            Game.OnRealTimeMessageRecievedEvent("p2_Bob", "Bob", position.Take(13).ToArray());
            Assert.Equal(7, bobData.animationId);

            // 'E' with 2 leaves Bob READY.
            Game.OnRealTimeMessageRecievedEvent("p2_Bob", "Bob", Packet('E', 2));
            Assert.Equal(EPlayerGameState.READY, bobData.playerState);

            // LevelNo is set to 7 so the rejected level packets visibly change nothing: mode 9, an
            // entry of -2, only three ints, and an empty packet.
            GameVars.LevelNo = 7;
            Game.OnRealTimeMessageRecievedEvent("p2_Bob", "Bob", Packet('A', 1, 9, 1, 1, 0));
            Game.OnRealTimeMessageRecievedEvent("p2_Bob", "Bob", Packet('A', 1, 1, 1, 1, -2));
            Game.OnRealTimeMessageRecievedEvent("p2_Bob", "Bob", Packet('A', 1, 1, 1));
            Game.OnRealTimeMessageRecievedEvent("p2_Bob", "Bob", new byte[0]);
            Assert.Equal(7, GameVars.LevelNo);
            Assert.Equal(EMultiplayerGameMode.Mode_1V1_LevelEnd, Game.CurrentGameMode);
            // A valid packet switches to knockout, takes 5 as Bob's character and 0, 1, 0 as the
            // level-to-generate list.
            Game.OnRealTimeMessageRecievedEvent("p2_Bob", "Bob", Packet('A', 1, (int)EMultiplayerGameMode.Mode_Knockout, 4, 5, 0, 1, 0));
            Assert.Equal(EMultiplayerGameMode.Mode_Knockout, Game.CurrentGameMode);
            Assert.Equal(5, bobData.selectedCharacter);
            Assert.Equal(new[] { 0, 1, 0 }, Game.GetLevelToGenerateInfo);
        }
    }

    [Fact]
    public void StandingsRankByDistanceAndRewardsHalveByRank()
    {
        using (Peer bob = Room1on1())
        {
            Game.networkPlayerData.Add("p3_Cy", new NetworkPlayerData { playerName = "Cy" });
            Game.networkPlayerData.Add("p4_Di", new NetworkPlayerData { playerName = "Di" });
            float[] x = { 30, 50, 10, 20 };
            int i = 0;
            // The test relies on Values following insertion order: Ann 30, Bob 50, Cy 10, Di 20.
            foreach (NetworkPlayerData p in Game.networkPlayerData.Values)
                p.playerPosition = new Vector3(x[i++], 0, 0);
            Game.networkPlayerData["p4_Di"].playerState = EPlayerGameState.DROPPED;
            // IsRaceStarted is set by hand so the frames recompute the standings; a DROPPED racer
            // keeps his distance place, marked Disconnected.
            FlyingJattMultiplayer.IsRaceStarted = true;
            Do("wait 1.2");
            Assert.Equal("Players Rank\n1. Bob\n2. Ann\n3. Di Disconnected\n4. Cy\n", Game.PlayerStandings);
            Game.OnRaceFinished();
            int w = GameConst.Settings.MultiplayerGameWinReward;
            // Rewards halve by rank from w for first; e.g. w = 200 gives Bob 200, Ann 100, Di 50
            // and Cy, fourth, 0.
            Assert.Equal(new[] { w / 2, w, 0, w / 4 }, Game.networkPlayerData.Values.Select(p => p.reward));
            Assert.Equal("You Lost !", Game.GameWonLostMessage);
            Assert.Equal(w / 2, Game.MyReward);
        }
    }
}
