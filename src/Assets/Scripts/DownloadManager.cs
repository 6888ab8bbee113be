/*
 * Caches a remote file under Application.persistentDataPath, keyed by its URL, and reports through
 * a callback whether it was just downloaded or already present. Each instance handles one
 * download: DownloadFile stores the URL, target path and callback, and the async completion
 * handler reads them later. Downloads go to a ".tmp" sibling and are renamed only on success, so
 * File.Exists on the final path means the file is complete.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;

public class DownloadManager
{
    public static string PREFIX = "vdad_";
    public static string TMP = ".tmp";
    public static int MAX_CACHE_NUM = 20;
    private string url;
    private string localFile;

    private Action<bool> onCompletedAction;

    public void DownloadFile(string url, Action<bool> onCompletedAction)
    {
        if (string.IsNullOrEmpty(url))
        {
            // An empty URL returns without invoking the callback.
            return;
        }

        this.url = url;
        this.localFile = GetLocalFile(url);
        this.onCompletedAction = onCompletedAction;
        if (File.Exists(localFile))
        {
            // false signals a cache hit; OnDownloadCompleted passes true after a fresh download.
            NotifyCompleted(false);
            return;
        }
        // Pruning runs before the new file lands, so up to MAX_CACHE_NUM + 1 prefixed files can
        // exist afterwards.
        DeleteOldFiles();
        DoDownload();
    }

    private void DoDownload()
    {
        WebClient wc = new WebClient();
        wc.DownloadFileCompleted += OnDownloadCompleted;
        wc.DownloadFileAsync(new Uri(url), this.localFile + TMP);
    }

    public void OnDownloadCompleted(System.Object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
        if (e == null || e.Error == null)
        {
            File.Move(this.localFile + TMP, this.localFile);
            NotifyCompleted(true);
        }
        else
        {
            // On error the partial file is removed and the callback is not invoked.
            File.Delete(this.localFile + TMP);
        }
    }

    public static string GetLocalFile(string url)
    {
        string surfix = Path.GetExtension(url);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(url);
        // Base64 output can contain '/', which would act as a path separator, so it is swapped for
        // '_'; '+' and '=' are kept. The URL's extension is appended to the name.
        string uri_64 = System.Convert.ToBase64String(bytes).Replace('/', '_');
        return Application.persistentDataPath + "/" + PREFIX + uri_64 + surfix;
    }

    public static bool IsFileExit(string url)
    {
        string localFile = GetLocalFile(url);
        return File.Exists(localFile);
    }

    public void NotifyCompleted(bool isDownload)
    {
        if (onCompletedAction != null)
        {
            onCompletedAction(isDownload);
        }
    }

    public void DeleteOldFiles()
    {
        DirectoryInfo dirInfo = new DirectoryInfo(Application.persistentDataPath);
        FileInfo[] fileInfos = dirInfo.GetFiles(PREFIX + "*");
        // The prefix match also counts leftover ".tmp" files. With 23 matches, the 3 oldest by
        // LastWriteTime are deleted, leaving 20.
        if (fileInfos.Length > MAX_CACHE_NUM)
        {
            var fileLink = fileInfos.OrderBy(f => f.LastWriteTime);
            var enumerator = fileLink.GetEnumerator();
            for (int i = 0; i < fileLink.Count() - MAX_CACHE_NUM; i++)
            {
                if (enumerator.MoveNext())
                {
                    enumerator.Current.Delete();
                }
            }
        }
    }
}
