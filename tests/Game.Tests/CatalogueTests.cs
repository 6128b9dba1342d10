/*
 * Runs the game against a small HTTP server on the loopback address that serves a level catalogue
 * XML and zipped bundles. The tests check how the catalogue is read and saved in PlayerPrefs, how
 * a level bundle downloads with progress into the cache and starts, how required files are
 * fetched, and how Dbf XML tables load, log errors and are edited. The constructor picks a free
 * port, points the CATALOGUE_URL environment variable at it and sends Console output to log, which
 * the tests search for messages. Dispose undoes these, opens the gate and stops the server. The
 * serving thread reads files on each request, so a test can change the served files between
 * starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The level catalogue, downloading a level bundle, required files and the Dbf tables.</summary>
public class CatalogueTests : GameTest, IDisposable
{
    readonly HttpListener server = new HttpListener();
    readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
    /// <summary>
    /// Created open, so files go out whole unless a test resets the gate to hold a download
    /// halfway.
    /// </summary>
    readonly ManualResetEventSlim gate = new ManualResetEventSlim(true);
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly string url;

    public CatalogueTests()
    {
        // Binding port 0 lets the system pick a free port; the probe is stopped so the
        // HttpListener can take that port in Serve.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        Environment.SetEnvironmentVariable("CATALOGUE_URL", url + "AssetBundlesURLData.xml");
        Console.SetOut(log);
    }

    void IDisposable.Dispose()
    {
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("CATALOGUE_URL", null);
        gate.Set();
        if (server.IsListening) server.Stop();
        Dispose();
    }

    /// <summary>Serves the files on 127.0.0.1; a gated file sends its first half, then the rest once the gate opens.</summary>
    void Serve(string gated = null)
    {
        server.Prefixes.Add(url);
        server.Start();
        new Thread(() =>
        {
            while (server.IsListening)
            {
                HttpListenerContext c;
                // GetContext throws once the listener is stopped, which ends the serving thread.
                try { c = server.GetContext(); } catch (Exception) { return; }
                string path = c.Request.Url.AbsolutePath.TrimStart('/');
                try
                {
                    // A path with no entry gets a 404, which is how a missing bundle makes a level
                    // download fail.
                    if (!files.TryGetValue(path, out byte[] data)) { c.Response.StatusCode = 404; c.Response.Close(); continue; }
                    // The full length is announced before any bytes are sent, so the client can
                    // work out its share received; a gated 1000-byte file sends 500 bytes first
                    // and reads as progress 0.5.
                    c.Response.ContentLength64 = data.Length;
                    int half = path == gated ? data.Length / 2 : data.Length;
                    c.Response.OutputStream.Write(data, 0, half);
                    c.Response.OutputStream.Flush();
                    // For an ungated file all bytes are already written, so this only waits while
                    // the gate is reset. Requests are served one at a time, so a held request also
                    // delays the ones behind it.
                    gate.Wait();
                    c.Response.OutputStream.Write(data, half, data.Length - half);
                    c.Response.Close();
                }
                catch (Exception) { }
            }
        }) { IsBackground = true }.Start();
    }

    static byte[] Zip(string entry, string text)
    {
        var m = new MemoryStream();
        // leaveOpen keeps m usable after the archive is disposed, which is when the zip's central
        // directory gets written.
        using (var zip = new ZipArchive(m, ZipArchiveMode.Create, true))
        using (var w = new StreamWriter(zip.CreateEntry(entry).Open()))
            w.Write(text);
        return m.ToArray();
    }

    void Catalogue(int version, params string[] bundles)
    {
        // Each bundle entry gets link "Bundles/" and version 1, followed by the caller's
        // attributes; e.g. Catalogue(2, "assetname=\"a\"") serves <data><version
        // latest="2"/><assetbundles><assetbundle link="Bundles/" version="1"
        // assetname="a"/></assetbundles></data>.
        files["AssetBundlesURLData.xml"] = Encoding.UTF8.GetBytes("<data><version latest=\"" + version + "\"/><assetbundles>" +
            string.Concat(bundles.Select(b => "<assetbundle link=\"Bundles/\" version=\"1\" " + b + "/>")) + "</assetbundles></data>");
    }

    /// <summary>Runs frames (with real time for downloads) until done holds.</summary>
    static void RunUntil(Func<bool> done)
    {
        // At most 500 frames with a 10 ms sleep each, so at least about 5 s of real time; the
        // final assert fails the test if the condition never held.
        for (int i = 0; i < 500 && !done(); i++) { Host.Frame(); Thread.Sleep(10); }
        Assert.True(done());
    }

    static string Item(string look, int level)
    {
        // Cuts the view text from "[Level_n]" up to "[Level_n+1]", or up to "[Popup]" for the last
        // level; if "[Level_n]" is absent, from is -1 and Substring throws.
        int from = look.IndexOf("[Level_" + level + "]"), to = look.IndexOf("[Level_" + (level + 1) + "]");
        return look.Substring(from, (to < 0 ? look.IndexOf("[Popup]") : to) - from);
    }

    [Fact]
    public void CatalogueIsReadLocallyAndReplacedByAHigherRemoteVersion()
    {
        Start();
        // With no server running, the first start has to log a download warning and fall back to
        // the catalogue it already has.
        RunUntil(() => log.ToString().Contains("Warning: AbDatamanager:: error downloading"));
        Do("click COLLECT");
        Do("click level_selection");
        Assert.Contains("Tap to download", Item(Look(), 2));
        Assert.Contains("Coming soon", Item(Look(), 3));

        Catalogue(2, "type=\"UIScenes\" assetname=\"level_2\" scene=\"level_2\"", "type=\"UIScenes\" assetname=\"level_3\" scene=\"level_3\"");
        Serve();
        Start();
        // Remote version 2 is higher than the one saved, so the catalogue is replaced and saved
        // under Pref_Version and Pref_AbUrl.
        RunUntil(() => PlayerPrefs.GetInt("Pref_Version", 0) == 2);
        Assert.Contains("level_3", PlayerPrefs.GetString("Pref_AbUrl"));
        Do("click level_selection");
        Assert.Contains("Tap to download", Item(Look(), 3));

        server.Stop();
        Start();
        // The log spans all three starts: one warning from the first start, none from the second
        // and one from this one give three pieces after the split.
        RunUntil(() => log.ToString().Split("Warning: AbDatamanager").Length == 3);
        Do("click level_selection");
        Assert.Contains("Tap to download", Item(Look(), 3));
    }

    [Fact]
    public void LevelDownloadsWithProgressAndStarts()
    {
        Catalogue(2, "type=\"UIScenes\" assetname=\"level_2\" scene=\"level_2\"");
        // The zip holds one level_2.unity entry, so the loaded bundle lists scene level_2.
        files["Bundles/Android/level_2.unity3d"] = Zip("level_2.unity", "");
        Serve("Bundles/Android/level_2.unity3d");
        Start();
        RunUntil(() => PlayerPrefs.GetInt("Pref_Version", 0) == 2);
        Do("click COLLECT");
        Do("click level_selection");
        Assert.Contains("Selected", Item(Look(), 1));
        Do("click Level_2");
        Assert.Contains("Load Level?", Look());
        // Reset just before Yes, so the server holds the bundle after its first half and the
        // slider must settle near 0.5.
        gate.Reset();
        Do("click Yes");
        Slider slider = GameObject.Find("Item2").GetComponentInChildren<Slider>();
        RunUntil(() => slider.value > 0.4f);
        Assert.Contains("<Progress: 0.5>", Look());
        gate.Set();
        RunUntil(() => Application.loadedLevelName == "level_2");
        Assert.Equal(2, GameVars.LevelNo);
        // One cache file ending "_1", the bundle version given by Catalogue, shows the download
        // was stored.
        Assert.Single(Directory.GetFiles(Path.Combine(Dir, "Cache"), "*_1"));
        Do("wait 7");
        // A distance other than "0" after 7 s shows the downloaded level actually runs.
        Assert.NotEqual("0", GameObject.Find("HUD/Distance").GetComponent<Text>().text);

        Application.LoadLevel("MainMenu");
        Do("wait 0.2");
        Do("click level_selection");
        Assert.DoesNotContain("Tap to download", Item(Look(), 2));
        bool? kept = null;
        // Loading the bundle a second time must succeed through the callback and leave it marked
        // as loaded.
        SingleTon<AssetBundleUtil>.Instance.LoadUISceneFromBundle("level_2", false, false, ok => kept = ok);
        RunUntil(() => kept == true);
        Assert.True(SingleTon<AssetBundleUtil>.Instance.IsBundleLoaded("level_2"));
        int levels = GameVars.MaxLevels;
        Do("click Level_2");
        RunUntil(() => Application.loadedLevelName == "level_2");
        // Starting a level that is already downloaded must not change MaxLevels.
        Assert.Equal(levels, GameVars.MaxLevels);
    }

    [Fact]
    public void FailedLevelDownloadStaysOnTheLevelSelection()
    {
        Catalogue(2, "type=\"UIScenes\" assetname=\"level_2\" scene=\"level_2\"");
        Serve();
        Start();
        RunUntil(() => PlayerPrefs.GetInt("Pref_Version", 0) == 2);
        Do("click COLLECT");
        Do("click level_selection");
        Do("click Level_2");
        Do("click Yes");
        // No bundle file is served, so the download gets a 404 and the game has to log the failure
        // without starting the level.
        RunUntil(() => log.ToString().Contains("successs:False"));
        Assert.DoesNotContain("SinglePlayer_level_start", log.ToString());
        Assert.Contains("Tap to download", Item(Look(), 2));
    }

    [Fact]
    public void RequiredFilesAreDownloadedAtStart()
    {
        Catalogue(2, "type=\"RequiredFiles\" assetname=\"gamedata\"");
        files["Bundles/Android/gamedata.unity3d"] = Zip("gamedata.txt", "coins=5");
        Serve();
        Start();
        RunUntil(() => AbUrlDataManager.Instance.GetTextForAsset("gamedata") != "");
        Assert.Equal("coins=5", SingleTon<AssetBundleUtil>.Instance.GetTextForRequiredAsset("gamedata"));

        // The new catalogue has version 3 but no closing data tag, so it is not well-formed XML;
        // after a restart the text for gamedata must still become available.
        files["AssetBundlesURLData.xml"] = Encoding.UTF8.GetBytes("<data><version latest=\"3\"/>");
        Start();
        RunUntil(() => AbUrlDataManager.Instance.GetTextForAsset("gamedata") != "");
    }

    [Fact]
    public void MainMenuLogsTheDbfTablesOrAnError()
    {
        Start();
        Do("click COLLECT");
        Assert.Contains("LevelName:level_2 LevelDescription:Faster run with more obstacles.", log.ToString());
        Assert.Contains("ID:2 Name:second Value:20 Scale:0.25", log.ToString());

        // The tables are read from the DBF folder next to the test binaries; both files are
        // restored in finally so later tests see the originals.
        string dbf = Path.Combine(AppContext.BaseDirectory, "DBF");
        string levels = File.ReadAllText(Path.Combine(dbf, "LevelSelection.xml")), test = File.ReadAllText(Path.Combine(dbf, "test.xml"));
        try
        {
            File.Delete(Path.Combine(dbf, "LevelSelection.xml"));
            File.WriteAllText(Path.Combine(dbf, "test.xml"), "<Dbf><Record><Field column=\"VALUE\">ten</Field></Record></Dbf>");
            // Cleared so the record lines logged by the first start can't satisfy the
            // DoesNotContain checks.
            log.GetStringBuilder().Clear();
            Start();
            Assert.Contains("Error: Dbf.Load() - failed to load LevelSelection", log.ToString());
            Assert.Contains("Error: Dbf.Load() - failed to load test", log.ToString());
            Assert.DoesNotContain("LevelName:", log.ToString());
            Assert.DoesNotContain("Value:", log.ToString());
        }
        finally
        {
            File.WriteAllText(Path.Combine(dbf, "LevelSelection.xml"), levels);
            File.WriteAllText(Path.Combine(dbf, "test.xml"), test);
        }
    }

    [Fact]
    public void CatalogueEntriesWithoutLinkAreSkippedAndBadVersionsRejected()
    {
        // The saved catalogue holds an entry without a link, which must be skipped, and a level_3
        // entry whose link becomes the server URL plus "Bundles/Android/level_3.unity3d".
        PlayerPrefs.SetString("Pref_AbUrl", "<data><version latest=\"1\"/><assetbundles><assetbundle assetname=\"nolink\" version=\"1\"/>" +
            "<assetbundle link=\"Bundles/\" type=\"UIScenes\" assetname=\"level_3\" version=\"1\"/></assetbundles></data>");
        Start();
        Assert.Equal(new[] { "level_3" }, AbUrlDataManager.Instance.urlLink.Select(l => l.assetname));
        Assert.Equal(url + "Bundles/Android/level_3.unity3d", AbUrlDataManager.Instance.urlLink[0].GetLink());
        Assert.Throws<FormatException>(() => AssetBundleUrlData.Parse(XElement.Parse("<assetbundle link=\"Bundles/\" version=\"two\"/>")));
    }

    [Fact]
    public void DbfRecordsAreFoundReplacedAndRemoved()
    {
        // Four records with IDs 1 to 4 and values 10, 20, 30 and 40.
        var dbf = Dbf<TestXMLDbf>.Read("test", "<Dbf>" + string.Concat(Enumerable.Range(1, 4).Select(i =>
            "<Record><Field column=\"ID\">" + i + "</Field><Field column=\"VALUE\">" + i * 10 + "</Field></Record>")) + "</Dbf>");
        Assert.Equal(30, dbf.GetRecord(3).Value);
        Assert.Null(dbf.GetRecord(9));

        var replacement = new TestXMLDbf();
        replacement.SetID(3);
        replacement.SetValue(33);
        // ID 3 exists, so it is replaced in place with value 33; ID 9 does not, so it is appended
        // with the default value 0.
        dbf.ReplaceRecord(replacement);
        var added = new TestXMLDbf();
        added.SetID(9);
        dbf.ReplaceRecord(added);
        Assert.Equal(new[] { 10, 20, 33, 40, 0 }, dbf.GetRecords().Select(r => r.Value));

        // Removes IDs 2, 4 and 9, leaving IDs 1 and 3 in their order.
        dbf.RemoveRecordsWhere(r => r.ID % 2 == 0 || r.ID == 9);
        Assert.Equal(new[] { 1, 3 }, dbf.GetRecords().Select(r => r.ID));
    }
}
