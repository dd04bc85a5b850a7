// Stand-in for the Facebook SDK: log-in always succeeds, a feed post is printed, and a graph call keeps what is posted to a path and answers a read of it.
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);

public enum HttpMethod
{
    GET,
    POST
}

public class FBResult
{
    public string Text { get; private set; }

    public FBResult(string text)
    {
        Text = text;
    }
}

public static class FB
{
    static Dictionary<string, Dictionary<string, string>> graph = new Dictionary<string, Dictionary<string, string>>();

    public static bool IsLoggedIn { get; private set; }

    public static void Login(string scope, FacebookDelegate callback)
    {
        IsLoggedIn = true;
        Debug.Log("Facebook: logged in");
        if(callback != null)
        {
            callback(new FBResult("{}"));
        }
    }

    public static void Feed(string linkName = "", string linkDescription = "", FacebookDelegate callback = null)
    {
        Debug.Log("Facebook feed post: " + linkName + " " + linkDescription);
        if(callback != null)
        {
            callback(new FBResult("{}"));
        }
    }

    // A read answers {"data": [what was last posted to the path]}.
    public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
    {
        if(method == HttpMethod.POST)
        {
            graph[query] = formData;
        }
        Dictionary<string, string> kept;
        object[] data = graph.TryGetValue(query, out kept) ? new object[] { kept } : new object[0];
        if(callback != null)
        {
            callback(new FBResult(Json.Serialize(new Dictionary<string, object> { { "data", data } })));
        }
    }
}
