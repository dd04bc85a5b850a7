/*
 * Connects the game to Google Play Games and routes scores, leaderboard and achievement screens,
 * and a saved dictionary through it. Start activates the platform and Update makes a single
 * sign-in attempt for the whole process. The two ReportScore methods post to two leaderboards,
 * logging the outcome. SaveState serializes saveData as JSON into cloud slot 0 and LoadState reads
 * it back; this component is passed as the listener, so the platform calls back OnStateSaved,
 * OnStateLoaded or OnStateConflict.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GPGSinitiate : MonoBehaviour, OnStateLoadedListener {
    /// <summary>
    /// Static, so it survives scene reloads and no new sign-in is tried when another instance of
    /// this component starts.
    /// </summary>
    private static bool triedOnce = false;
    private bool cloudSynced = false;
    private Dictionary<string, int> saveData = new Dictionary<string, int>();

	// Use this for initialization
	private void Start () {
        // Activate is skipped when a user is already signed in, as happens when a later scene
        // creates this component again.
        PlayGamesPlatform.DebugLogEnabled = true;
        if(!Social.localUser.authenticated)
            PlayGamesPlatform.Activate();
	}
	
	// Update is called once per frame
	private void Update () {
        // Set before the call, so only one attempt is made while it has not returned.
        if(!triedOnce && !Social.localUser.authenticated) {
            triedOnce = true;
            Social.localUser.Authenticate((bool success) => { triedOnce = true; });
        }
	}

    public void UpdateScore(int score) {
        // The callback only logs; a failed report is not retried.
        Social.ReportScore(score, "LEADERBOARD_SCORE_ID", (bool success) => {
            print(success ? "Score updated to leaderboard" : "Score not posted");
        });
        
    }

    public void UpdateTopCylinder(int cylinderNo) {

        Social.ReportScore(cylinderNo, "LEADERBOARD_CYLINDER_ID", (bool success) => {
            print(success ? "Cylinder updated to leaderboard" : "Cylinder not posted");
        });

    }

    public void ShowLeaderboard() {
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievements() {
        Social.ShowAchievementsUI();
    }

    private void SaveState() {
        // Serialized as a JSON object of string keys to numbers, then turned into bytes with the
        // platform's default text encoding; OnStateLoaded decodes it the same way.
        byte[] data = System.Text.Encoding.Default.GetBytes(MiniJSON.Json.Serialize(saveData));
        int slotNumber = 0;
        ((PlayGamesPlatform)Social.Active).UpdateState(slotNumber, data, this);
    }

    /// <summary>
    /// Platform callback after UpdateState; it shows the outcome on this object's GUIText.
    /// </summary>
    public void OnStateSaved(bool success, int slot) {
        if(success) {
            guiText.text = "Saved data";
        }
        else {
            guiText.text = "Failed to save data";
        }
    }

    private void LoadState() {
        int slotNumber = 0;
        ((PlayGamesPlatform)Social.Active).LoadState(slotNumber, this);
    }

    public void OnStateLoaded(bool success, int slot, byte[] data) {
        if(success) {
            print("OnStateLoaded success");

            // A successful load with null bytes means slot 0 has never been written; saveData
            // keeps its current contents.
            if(data == null) {
                print("No data saved to the cloud yet...");
                return;
            }

            // The JSON object gives string keys to numbers, which replace the existing dictionary.
            saveData = new Dictionary<string, int>();
            // The cast needs the stored JSON to be an object at its root; Convert.ToInt32 turns
            // MiniJSON's number types into ints, rounding any fractions.
            foreach(KeyValuePair<string, object> entry in (Dictionary<string, object>)MiniJSON.Json.Deserialize(System.Text.Encoding.Default.GetString(data)))
                saveData[entry.Key] = System.Convert.ToInt32(entry.Value);
            print("The data is " + System.Text.Encoding.Default.GetString(data));
            guiText.text = System.Text.Encoding.Default.GetString(data);
        }
        else {
            print("Failed loading");
        }
        
    }

    /// <summary>
    /// Whichever copy the platform sends as the server copy wins; the local bytes are dropped.
    /// </summary>
    public byte[] OnStateConflict(int slot, byte[] local, byte[] server) {
        print("OnStateConfilt");
        return server;
    }
}
