/*
 * Checks what outlives a restart: the player profile stored as JSON under Pref_PlayerData, the
 * game settings downloaded from SETTINGS_URL and cached under Pref_GamesettingsStore, and the
 * audio channel settings. Serve answers one HTTP request on the loopback address, so the download
 * is tested without a network. In the settings test, the second Start finds that server stopped
 * and must fall back to the cached copy. The SaveObject test covers an empty key and empty stored
 * text, and the last test gives a settings source that is not JSON.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using JsonFx.Json;
using UnityEngine;
using Xunit;

/// <summary>Progress kept between starts, the downloaded game settings and the sound settings.</summary>
public class ProgressTests : GameTest
{
    [Fact]
    public void ProgressSurvivesARestart()
    {
        Start();
        Do("click COLLECT");
        // With the 50 from the daily reward, the 30 collected here brings blossoms to 80, and 420
        // becomes the highscore.
        PlayerProfiler.GetInstance.UpdateStats(420, 30, 1, 0);
        PlayerProfiler.GetInstance.ConsumeMagnetPowerup();
        // Magnets go from the default 3 to 2 and invincibles from 3 to 4, while multipliers stay
        // at 3.
        PlayerProfiler.GetInstance.AddInvinciblePowerup();

        // Dropping the profile singleton makes the next Start rebuild it from PlayerPrefs rather
        // than reuse the one in memory.
        PlayerProfiler.Destroy();
        Start();
        Assert.Contains("\"Blossom: 80\"", Look());
        Assert.Contains("\"Highscore: 420\"", Look());
        var stored = JsonReader.Deserialize<PlayerProfilerData>(PlayerPrefs.GetString("Pref_PlayerData"));
        // The mixed literals widen to long[], so the int counts are compared as longs in the order
        // total, highscore, multiplier, magnet, invincible.
        Assert.Equal(new[] { 80L, 420L, 3, 2, 4 }, new[] { stored.totalCurrency, stored.mostDistanceCovered,
            stored.multiplierPowerupCount, stored.magnetPowerupCount, stored.invinciblePowerupCount });
        Assert.Equal(2, PlayerProfiler.GetInstance.GetMagnetPowerupCount());
    }

    /// <summary>Serves one HTTP response with the body on 127.0.0.1; returns the URL.</summary>
    static string Serve(TcpListener server, string body)
    {
        // The listener must be started before its port is read, since it was bound to port 0 and
        // gets a real port only when it starts.
        server.Start();
        Task.Run(() =>
        {
            using TcpClient c = server.AcceptTcpClient();
            NetworkStream s = c.GetStream();
            // Reads at least one byte of the request without parsing it, so any path and headers
            // get the same answer.
            s.ReadAtLeast(new byte[4096], 1, false);
            byte[] b = Encoding.UTF8.GetBytes(body);
            // Content-Length is the count of UTF-8 bytes, not of characters, and Connection: close
            // tells the client that the response ends with the socket.
            s.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + b.Length + "\r\nConnection: close\r\n\r\n"));
            s.Write(b);
        });
        return "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/settings.json";
    }

    [Fact]
    public void DownloadedSettingsReachGameConstAndAreCached()
    {
        var server = new TcpListener(IPAddress.Loopback, 0);
        Environment.SetEnvironmentVariable("SETTINGS_URL", Serve(server, "{\"PowerUpMagnetTimer\":7,\"MultiplayerGameWinReward\":300}"));
        Start();
        // Polls up to 300 frames until the downloaded magnet timer of 7 has been applied.
        for (int i = 0; i < 300 && GameConst.Settings.PowerUpMagnetTimer != 7f; i++) Host.Frame();
        // Stopping the server makes the second Start's download fail.
        server.Stop();
        Assert.Equal(7f, GameConst.Settings.PowerUpMagnetTimer);
        Assert.Equal(300, GameConst.Settings.MultiplayerGameWinReward);

        // The values are reset to 10 and 200, so only the cached settings can bring back 7 and
        // 300.
        GameConst.Settings.PowerUpMagnetTimer = 10f;
        GameConst.Settings.MultiplayerGameWinReward = 200;
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        // Console output is captured for the error check, and finally restores the console even if
        // Start throws.
        try { Start(); }
        finally { Console.SetOut(console); }
        Assert.Contains("Error: ", log.ToString());
        Assert.Equal(7f, GameConst.Settings.PowerUpMagnetTimer);
        Assert.Equal(300, GameConst.Settings.MultiplayerGameWinReward);
    }

    [Fact]
    public void MutedChannelsStayMutedAfterARestart()
    {
        Start();
        Do("click COLLECT");
        // Removing \r lets the "\n" match work whatever line ending the game prints.
        Assert.Contains("[Audio] MENU_BG playing\n", Look().Replace("\r", ""));
        Do("click Options");
        Do("toggle Music");
        Do("toggle Sound");
        Do("slide Volume 0.4");
        Assert.Equal(0.4f, AudioListener.volume);

        Start();
        // After the restart, the menu music starts muted and the JUMP sound source is muted, so
        // both toggles were kept.
        Assert.Contains("[Audio] MENU_BG playing, muted", Look());
        Assert.True(GameObject.Find("JUMP").GetComponent<AudioSource>().mute);
        Do("click Options");
        Assert.Contains("<Music: off>", Look());
        Assert.Contains("<Sound: off>", Look());
        // With the music stopped, turning Music back on must not start the menu track again.
        AudioManager.StopMusic();
        Do("toggle Music");
        Assert.DoesNotContain("MENU_BG playing", Look());
    }

    [Fact]
    public void SaveObjectWithoutKeyOrStoredTextGivesANewObject()
    {
        var noKey = new SaveObject<PlayerProfilerData>();
        // With no key, Init yields a fresh PlayerProfilerData, which carries the default of three
        // magnets.
        noKey.Init("");
        Assert.Equal(3, noKey.GetObj().magnetPowerupCount);
        // Stored text that is empty is also treated as nothing saved and gives a fresh object.
        PlayerPrefs.SetString("Pref_PlayerData", "");
        var empty = new SaveObject<PlayerProfilerData>();
        empty.Init("Pref_PlayerData");
        Assert.Equal(3, empty.GetObj().magnetPowerupCount);
    }

    [Fact]
    public void SettingsThatAreNotJsonKeepTheHeldOnes()
    {
        PlayerPrefs.SetString("Pref_GamesettingsStore", "{\"PowerUpMagnetTimer\":7}");
        File.WriteAllText(Path.Combine(Dir, "bad.json"), "<html>not json</html>");
        // The settings source is a local file URI whose content is HTML, so the download succeeds
        // but the parse must fail.
        Environment.SetEnvironmentVariable("SETTINGS_URL", new Uri(Path.Combine(Dir, "bad.json")).AbsoluteUri);
        Start();
        Assert.Equal(7f, GameConst.Settings.PowerUpMagnetTimer);
        string stored = PlayerPrefs.GetString("Pref_GamesettingsStore");
        // The cache keeps the 7 and is still written with the other settings, the multiplayer
        // reward at 200.
        Assert.Contains("\"PowerUpMagnetTimer\":7,", stored);
        Assert.Contains("\"MultiplayerGameWinReward\":200", stored);
    }
}
