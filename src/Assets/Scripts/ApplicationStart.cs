/*
 * Reads the URL the app was launched with from the platform layer once, splits it into a command
 * (the URI host) and a dictionary of query parameters, and raises InterAppAction with both.
 * TryCheck is the only caller of HandleOpenURL, and HandleOpenURL also requires hasChecked, so the
 * event can only fire from TryCheck. Subscribers must attach before TryCheck runs or they miss the
 * launch. The parsed values stay readable afterwards through OpenCommand and OpenParameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ApplicationStart : MonoSingleton<ApplicationStart>
{
    /// <summary>
    /// Set before the URL is read, so a second TryCheck returns at once even when the first found
    /// no URL.
    /// </summary>
    private bool hasChecked;

    public event Action<string, Dictionary<string, string>> InterAppAction;

    public string OpenCommand { get; private set; }

    public Dictionary<string, string> OpenParameters { get; private set; }

    public void TryCheck()
    {
        if (hasChecked)
            return;
        hasChecked = true;

        var url = GetLaunchUrl();
        if (!string.IsNullOrEmpty(url))
        {
            HandleOpenURL(url);
        }
    }

    private string GetLaunchUrl()
    {
        return Reg.PlatformAPI.GetLaunchURLString();
    }

    private bool ParseOpenUrl(string url)
    {
        // Cleared first so a failed parse leaves both properties null rather than holding values
        // from an earlier URL.
        OpenCommand = null;
        OpenParameters = null;
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }

        var parsedUri = new Uri(url);
        var host = parsedUri.Host;
        if (string.IsNullOrEmpty(host))
        {
            return false;
        }

        OpenCommand = host;
        OpenParameters = ParseQueryParameters(parsedUri);

        return true;
    }

    private Dictionary<string, string> ParseQueryParameters(Uri uri)
    {
        // Returns null, not an empty dictionary, so OpenParameters can be null even after a
        // successful parse.
        if (uri == null || uri.Query.Length == 0)
        {
            return null;
        }
 
        // Example: query "?a=1&b=x=y;a=2&c" splits into pieces on '&' and ';'. Each piece then
        // splits on '='. Extra parts are rejoined with '=', so b gets "x=y", and a key with no
        // value gets "". Repeated keys are joined with commas, giving {a:"1,2", b:"x=y", c:""}.
        return uri.Query.TrimStart('?')
            .Split(new[] { '&', ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(parameter => parameter.Split(new[] {'='}, StringSplitOptions.RemoveEmptyEntries))
            .Where(parts => parts.Length > 0)
            .GroupBy(
                parts => parts[0],
                parts => parts.Length > 2 ? string.Join("=", parts, 1, parts.Length - 1)
                    : parts.Length > 1 ? parts[1]
                    : string.Empty)
            .ToDictionary(
                grouping => grouping.Key,
                grouping => string.Join(",", grouping.ToArray()));
    }

    private void HandleOpenURL(string url)
    {
        if (ParseOpenUrl(url) && hasChecked && InterAppAction != null)
        {
            InterAppAction(OpenCommand, OpenParameters);
        }
    }
}
