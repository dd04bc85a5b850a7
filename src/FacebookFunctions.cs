using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// Facebook log-in, and sharing the player's score.
/// </summary>
public class FacebookFunctions : MonoBehaviour
{
    public static FacebookFunctions Instance { get; private set; }

    private int score;

    void Awake()
    {
        Instance = this;
    }

    public void ConnectAction()
    {
        FB.Login("publish_actions", null);
    }

    /// <summary>
    /// Keeps the score for sharing.
    /// </summary>
    public void SendScore(int newScore)
    {
        score = newScore;
    }

    /// <summary>
    /// Asks the player's Facebook score and posts the kept score when it is higher.
    /// </summary>
    public void GetScore()
    {
        if(!FB.IsLoggedIn)
        {
            return;
        }

        FB.API("/me/scores", HttpMethod.GET, (FBResult result) =>
        {
            List<object> data = (List<object>)((Dictionary<string, object>)Json.Deserialize(result.Text))["data"];
            int best = data.Count > 0 ? int.Parse(((Dictionary<string, object>)data[0])["score"].ToString()) : 0;
            if(score > best)
            {
                FB.API("/me/scores", HttpMethod.POST, null, new Dictionary<string, string> { { "score", score.ToString() } });
            }
        });
    }

    /// <summary>
    /// Shares the score to the player's feed, logging in first when needed.
    /// </summary>
    public void PostToFb(int postScore)
    {
        if(FB.IsLoggedIn)
        {
            Feed(postScore);
        }
        else
        {
            FB.Login("publish_actions", (FBResult result) => { if(FB.IsLoggedIn) Feed(postScore); });
        }
    }

    private void Feed(int postScore)
    {
        FB.Feed(linkName: "I scored " + postScore + " points!", linkDescription: "Can you climb higher?");
    }
}
