// Stands in for the UCSS HTTP helper: a real GET (or a file:// read) whose callback runs on the game loop.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ucss
{
    public delegate void StringTransactionCallback(string text, string transactionId);

    public delegate void ErrorTransactionCallback(string error, string transactionId);

    public class UCSS
    {
        public static class HTTP
        {
            static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

            /// <summary>Starts the request and returns its transaction id; one callback follows in a later frame
            /// (the next one for a file:// URL, a bad URL or a quick answer).</summary>
            public static string GetString(string url, StringTransactionCallback onComplete, ErrorTransactionCallback onError)
            {
                string id = Guid.NewGuid().ToString("N");
                Task<string> task;
                try
                {
                    Uri uri = new Uri(url);
                    task = uri.IsFile ? Task.FromResult(File.ReadAllText(uri.LocalPath)) : client.GetStringAsync(uri);
                }
                catch (Exception e)
                {
                    task = Task.FromException<string>(e);
                }
                PluginLoop.Until(() =>
                {
                    // A pending request holds each frame up to a frame's time, so frames keep the real pace meanwhile.
                    if (!Task.WhenAny(task).Wait(TimeSpan.FromSeconds(UnityEngine.Host.FrameTime)))
                        return false;
                    if (task.IsCompletedSuccessfully)
                    {
                        if (onComplete != null)
                            onComplete(task.Result, id);
                    }
                    else if (onError != null)
                    {
                        onError(task.IsCanceled ? "timed out" : task.Exception.GetBaseException().Message, id);
                    }
                    return true;
                });
                return id;
            }
        }
    }
}
