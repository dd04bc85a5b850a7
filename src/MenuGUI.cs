/*
 * Runs the main menu with Unity's immediate-mode GUI. A logo animation plays once per app session,
 * a click starts the intro animation, and the menu appears only after IntroEnded has been called.
 * Boolean flags pick which single panel OnGUI draws, while Update uses Escape as a one-level back
 * key and scrolls the credits text. Starting a game either enables a loading animator and hides
 * this object, or loads the game scene at once through LoadGame. The option buttons write
 * PlayerPrefs keys, and Start reads them back to restore the audio and pulse settings.
 */
using UnityEngine;

public class MenuGUI : MonoBehaviour {

    public string gameScene;
    public AnimationClip logoAnim,introAnim;
    public Transform credits;
    public Animator loadingAnim;
    public Texture2D facebookIcon;
    private bool logoPlayed = false;
    /// <summary>
    /// Static, so it outlives scene reloads in the same process: returning to the menu skips the
    /// logo and intro and shows the buttons straight away.
    /// </summary>
    private static bool introPlayed = false;
    public static bool hasIntroPlayed
    {
        get
        {
            return introPlayed;
        }
    }

    [System.Serializable]
    public struct ExitText
    {
        public string query;
        public string yes;
        public string no;
    }
    /// <summary>
    /// Start picks one entry at random for the quit prompt, so the array must hold at least one
    /// entry.
    /// </summary>
    public ExitText[] exitTexts;
    private ExitText exitText;
	// Use this for initialization
	void Awake () {
        // Each of these may be missing, so later code tests them before use, either directly or
        // through showShop.
        facebook = GetComponent<FacebookFunctions>();
        gpgs = GetComponent<GPGSinitiate>();
        shopGUI = GetComponent<ShopGUI>();
        // Only the first menu visit in a session plays the logo; later visits go straight to the
        // buttons.
        if(!introPlayed)
            animation.Play(logoAnim.name);
	}

    public void LogoEnded()
    {
        logoPlayed=true;
    }
    public void IntroEnded()
    {
        introPlayed = true;
    }

    private bool isQuitting = false;
    private FacebookFunctions facebook;
    private GPGSinitiate gpgs;
    /// <summary>
    /// Sized once, when the component is created: 15% margin on the left, 5% on top, 70% wide, 80%
    /// high. At 1280x720 that gives (192, 36, 896, 576).
    /// </summary>
    Rect menuArea = new Rect(Screen.width * 0.15f, Screen.height * 0.05f, Screen.width * 0.7f, Screen.height * 0.8f);

    private bool newGameActive=false,optionsActive=false,extrasActive=false,creditsActive=false;
    private ShopGUI shopGUI;
    /// <summary>
    /// Maps onto ShopGUI.enabled. Without a ShopGUI it reads false and writes are ignored. While it
    /// is true, OnGUI draws nothing here and Escape is left alone.
    /// </summary>
    private bool showShop
    {
        get
        {
            return shopGUI != null && shopGUI.enabled;
        }
        set
        {
            if (shopGUI != null) shopGUI.enabled = value;
        }
    }

	// Use this for initialization
	void Start () {
        exitText=exitTexts[Random.Range(0,exitTexts.Length)];
        // The Music pref is 0 or 1 (default 1), so the listener is either muted or at full volume.
        AudioListener.volume=PlayerPrefs.GetInt("Music",1);
        MusicPulseApply.pulseOn=PlayerPrefs.GetInt("Pulse_colours",1)==1;
	}
	
	// Update is called once per frame
	void Update () {
        // Set once the logo has finished. The first mouse press clears it, which starts the intro
        // exactly once and removes the "Tap to start" label.
        if(logoPlayed)
        {
            if(Input.GetMouseButtonDown(0))
            {
                logoPlayed=false;
                animation.Play(introAnim.name);
            }
        }
        if(introPlayed)
        {
            // Escape backs out one level per press: first it stops the credits, then it closes any
            // open panel or the quit prompt, and only on the bare main menu does it open the quit
            // prompt.
            if(!showShop && Input.GetKeyUp(KeyCode.Escape))
            {
                if(creditsActive)
                {
                    // Returns the credits text to the horizontal centre at the bottom edge
                    // (GUIText positions are viewport fractions), ready for the next run.
                    credits.position=new Vector3(0.5f,0f,0f);
                    creditsActive=false;
                }
                else if(isQuitting || optionsActive || newGameActive || extrasActive)
                {
                    isQuitting=optionsActive=newGameActive=extrasActive=false;
                }
                else isQuitting=true;                
            }
            if(creditsActive)
            {
                // Moves 0.05 viewport heights per second, or five times faster while the mouse
                // button is held.
                credits.Translate(Vector3.up * Time.deltaTime * (Input.GetMouseButton(0) ? 0.25f : 0.05f));
                // Once the text's screen rect starts above the top of the screen, the credits have
                // fully scrolled out, so they close and reset.
                if(credits.guiText.GetScreenRect().y > Screen.height)
                {
                    creditsActive=false;
                    credits.position=new Vector3(0.5f,0f,0f);
                }
            }
        }
	}

    void OnGUI()
    {
        GUI.skin=UIsetup.skin;
        if(logoPlayed)
        {
            // The rich-text size tag makes the label 1.25 times the button font; a 32-point button
            // font gives size 40.
            GUI.Label(new Rect(0,Screen.height * 0.49f,Screen.width,Screen.height*0.1f),"<size="+((int)(GUI.skin.button.fontSize*1.25f))+">Tap to start</size>");
        }
        // Nothing below this point is drawn until the intro has finished, or while the shop owns
        // the screen.
        if(showShop || !introPlayed)
        {
            return;
        }
        GUILayout.BeginArea(menuArea);
        GUILayout.BeginVertical();
            // The else-if chain makes the panels exclusive in this priority: options, new game,
            // quit prompt, extras, main menu.
            if(optionsActive)
            {
                GUILayout.Label("Options");
                GUILayout.Space(Screen.height*0.02f);
                //play sfx?
                int sfxEnabled=PlayerPrefs.GetInt("SFX",1);
                if(GUILayout.Button("Sounds: "+(sfxEnabled==1? "On":"Off")))
                {
                    sfxEnabled=sfxEnabled==1? 0:1;
                    PlayerPrefs.SetInt("SFX",sfxEnabled);
                }
                //play music?
                int musicEnabled=PlayerPrefs.GetInt("Music",1);
                if(GUILayout.Button("Music: "+(musicEnabled==1? "On":"Off")))
                {
                    musicEnabled=musicEnabled==1? 0:1;
                    PlayerPrefs.SetInt("Music",musicEnabled);
                    // Muting goes through the listener, so this switches off all audio heard
                    // through it, matching what Start restores.
                    AudioListener.volume=musicEnabled;
                }
                //pulsating color?
                if(GUILayout.Button(MusicPulseApply.pulseOn ? "Pulsing glow: On" : "Pulsing glow: Off"))
                {
					MusicPulseApply.pulseOn=!MusicPulseApply.pulseOn;
                    PlayerPrefs.SetInt("Pulse_colours",MusicPulseApply.pulseOn? 1 :0);
                }
                //visual quality
                if(GUILayout.Button(PlayerPrefs.GetInt("Bloom",1)==1 ? "Visuals: High" : "Visuals: Normal"))
                {
                    // Flips the stored value between 1 and 0; the default of 1 shows as "High".
                    PlayerPrefs.SetInt("Bloom",PlayerPrefs.GetInt("Bloom",1) == 1? 0:1);
                }
                // Reset is offered only once the first tutorial has been marked as shown.
                if(PlayerData.TutorialShown("Tutorial_block_1") && GUILayout.Button("Reset tutorials"))
                {
                    PlayerData.ResetTutorials();
                }
                if(GUILayout.Button("Back"))
                {
                    optionsActive=false;
                }
            }
            else if(newGameActive)
            {
                // Shown only while Continue_difficulty is above zero, and the label shows that
                // value plus one, so a stored 2 reads "Continue (3x)". Continuing keeps the stored
                // value.
                if(PlayerData.GetSetting("Continue_difficulty",0) > 0 && GUILayout.Button("Continue (" + (PlayerData.GetSetting("Continue_difficulty",0) + 1) + "x)"))
                {
                    // Hiding this object stops its Update and OnGUI while the loading animator
                    // runs; without an animator the scene loads immediately.
                    if(loadingAnim)
                    {
                        loadingAnim.enabled = true;
                        gameObject.SetActive(false);
                    }
                    else LoadGame();
                }
                // newGameMenu draws its choices into the current layout and returns the picked
                // index. With no shop, -1 means no choice can be made.
                int chosen = shopGUI ? shopGUI.newGameMenu() : -1;
                if(chosen >= 0)
                {
					PlayerData.SetSetting("StartAt",chosen);
					// Clearing this makes the chosen start a fresh run instead of a continue.
					PlayerData.RemoveSetting("Continue_difficulty");
                    if(loadingAnim)
                    {
                        loadingAnim.enabled = true;
                        gameObject.SetActive(false);
                    }
                    else LoadGame();
                }
                if(GUILayout.Button("Back"))
                {
                    newGameActive=false;
                }
            }
            else if(isQuitting)
            {
                GUILayout.Space(Screen.height*0.075f);
                GUILayout.Label(exitText.query);
                GUILayout.Space(Screen.height*0.04f);
                if(GUILayout.Button(exitText.yes))
                {
                    Application.Quit();
                }
                GUILayout.Space(Screen.height*0.02f);
                if(GUILayout.Button(exitText.no))
                {
                    isQuitting=false;
                }
            }
            else if(extrasActive)
            {
                // While the credits scroll, this panel draws nothing and leaves the screen to the
                // credits text.
                if(!creditsActive)
                {
                    GUILayout.Label("Extras");
                    GUILayout.Space(Screen.height*0.02f);
                    // Achievements need both a signed-in local user and a GPGSinitiate component.
                    if(Social.localUser.authenticated && gpgs)
                    {
                        if(GUILayout.Button("Achievements"))
                        {
                            gpgs.ShowAchievements();
                        }
                    }
                    else
                    {
                        GUILayout.Label("Go online to enable achievements");
                    }
                    if(GUILayout.Button("Watch intro\non YouTube"))
                    {
                        Application.OpenURL("http://youtu.be/FI9SiRVF2bk");
                    }
                    if(GUILayout.Button("Credits"))
                    {
                        // The credits text takes the skin's label size before it starts scrolling,
                        // so it matches the menu.
                        credits.guiText.fontSize=GUI.skin.label.fontSize;
                        print (credits.guiText.GetScreenRect().ToString());
                        creditsActive=true;
                    }
                    // Because the && short-circuits, the button is not even laid out when the
                    // component is missing or the user is already logged in.
                    if(facebook && !FB.IsLoggedIn && GUILayout.Button(new GUIContent(" Connect",facebookIcon),GUILayout.Height(Screen.height*0.1f)))
                    {
                        facebook.ConnectAction();
                    }
                    if(GUILayout.Button("Back"))
                    {
                        extrasActive=false;
                    }
                }
            }
            else
            {
                GUILayout.Space(Screen.height*0.05f);
                if(GUILayout.Button("Start playing"))
                {
					// A zero StartAt5 goes straight into a fresh game; any other value opens the
					// new-game panel so a start point can be chosen.
					if(PlayerData.GetSetting("StartAt5",0)==0)
					{
						PlayerData.RemoveSetting("Continue_difficulty");
						if(loadingAnim)
                        {
                            loadingAnim.enabled = true;
                            gameObject.SetActive(false);
                        }
                        else LoadGame();
					}
					else
					{
							newGameActive=true;
					}
                }
                if(shopGUI && GUILayout.Button("Upgrades\n& skins"))
                {
                    showShop=true;     
                }
                if(GUILayout.Button("Options"))
                {
                    optionsActive=true;
                }
                if(GUILayout.Button("Extras"))
                {
                    extrasActive=true;
                }
                if(Social.localUser.authenticated && gpgs)
                {
                    if(GUILayout.Button("Leaderboards"))
                    {
                        gpgs.ShowLeaderboard();
                    }
                }
                else
                {
                    GUILayout.Label("Go online to view leaderboards");
                }
            }
            // The flexible space pushes the drawn controls to the top of menuArea.
            GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    /// <summary>
    /// The object is hidden first, then the named scene replaces the current one.
    /// </summary>
    public void LoadGame()
	{
        gameObject.SetActive(false);
		Application.LoadLevel(gameScene);
	}
}
