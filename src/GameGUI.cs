/*
 * Drives the in-game overlay: each frame it resizes a progress bar from GameManager.blockProgress,
 * tints it and a glow from Powerup's colour state, and shows the score. Escape toggles a pause
 * menu that stops time and edits settings kept in PlayerPrefs. When the game ends it reports the
 * score once through the GPGSinitiate on the same object and, after half a second, draws game-over
 * buttons. OnGUI also draws hearts and shield icons from Protagonist and a combo counter whose
 * font size is recomputed when the combo changes. Awake publishes the instance and fills
 * Powerup.progressColors before any Start runs.
 */
using UnityEngine;
using System.Collections;

public class GameGUI : MonoBehaviour {
    public static GameGUI Instance = null;

    public GUITexture progressBar;
    public Texture healthFull;
    public Texture healthHalf;
    public Texture healthShield;
    public Texture healthEmpty;
    public Animator glowAnimator;
    public Animation unloadingAnim;
    public Vector2 comboLocation;
    public GUIStyle comboTextStyle;
    public GUIText scoreText;
    public GUIText finalScoreText;
    public GUIText coinsText;
    public GUIText coinsAnimText;
    public GUITexture heartRectReference;
    public GUITexture gameOverUI;
    public GUITexture messageDisplay;
    public GUITexture pauseMenu;
    public string menuSceneName;
    public Texture2D facebookIcon;

    /// <summary>
    /// Heart position in GUI coordinates (top-left origin), set in Start and offset per heart in
    /// OnGUI.
    /// </summary>
    private Rect heartRect;
    /// <summary>
    /// Computed once from the screen size at construction, as fractions of the width and height.
    /// </summary>
    private Rect pauseMenuRect = new Rect(Screen.width * 0.18f, Screen.height * 0.22f, Screen.width * 0.66f, Screen.height * 0.59f);
    private Rect gameOverRect = new Rect(Screen.width * 0.1f, Screen.height * 0.6f, Screen.width * 0.8f, Screen.height * 0.4f);
    private Rect comboRect;
    private int smallComboFontSize;
    private bool isPaused;
    private FacebookFunctions facebook;
    private GPGSinitiate gpgs;
    private bool initialFontSizeSet;
    private int lastCombo;
    private bool showExitPrompt;
    private bool isLoadingScene;

    public Color[] progressColors = new Color[4];
    /// <summary>
    /// Pixels of bar width per unit of blockProgress; the bar covers progress from 0 to 3.
    /// </summary>
    private float progFactor = 1f;
    /// <summary>
    /// -1 marks that no progress has been shown yet, so the first value is set without animating.
    /// </summary>
    private float lastProgress = -1f;
    /// <summary>
    /// widthLerp is -1 while idle and runs from 0 to 1 during an animation between lastWidth and
    /// targetWidth.
    /// </summary>
    private float lastWidth = -1f, targetWidth = -1f, widthLerp = -1f;
    /// <summary>
    /// -1 before the game ends, 0 on the frame the end is seen, then seconds since.
    /// </summary>
    private float gameOverTime = -1f;

    private void Awake() {
        Instance = this;
        // The colours of the pickups, in the order of Powerup.PickupColor after None.
        Powerup.progressColors = new System.Collections.Generic.Dictionary<Powerup.PickupColor, Color>();
        // Index 0 maps to enum value 1, so a four-colour array fills values 1 to 4.
        for(int i = 0; i < progressColors.Length; i++)
            Powerup.progressColors[(Powerup.PickupColor)(i + 1)] = progressColors[i];

        if(messageDisplay)
            MessageFreeze.messageDisplay = messageDisplay;

        // Both may be missing; each use below checks for null first.
        facebook = GetComponent<FacebookFunctions>();
        gpgs = GetComponent<GPGSinitiate>();
    }

    // Use this for initialization
    private void Start () {
        // Example: a bar 300 pixels wide on screen gives 100 pixels per unit of progress.
        progFactor = progressBar.GetScreenRect().width / 3f;
        // With no reference texture the hearts default to a square 10% of the screen width, 5% in
        // from the left and 90% of the way down.
        heartRect = heartRectReference ? heartRectReference.GetScreenRect() : new Rect(Screen.width * 0.05f, Screen.height * 0.9f, Screen.width * 0.1f, Screen.width * 0.1f);
        if(heartRectReference) {
            // GetScreenRect measures y from the bottom of the screen while OnGUI measures it from
            // the top, so the centre's y is flipped.
            Vector2 center = heartRect.center;
            center.y = Screen.height - center.y;
            heartRect.center = center;

            // The reference only supplies a position and is removed once it has been read.
            Destroy(heartRectReference.gameObject);
        }

        comboRect = new Rect(0f, 0f, Screen.height * 0.1f, Screen.height * 0.1f);
        // comboLocation is given in the Inspector as fractions of the screen and is replaced here
        // by pixels; comboRect is a square 10% of the screen height centred on it.
        comboLocation = new Vector2(comboLocation.x * Screen.width, comboLocation.y * Screen.height);
        comboRect.center = comboLocation;

        scoreText.fontSize = coinsText.fontSize = coinsAnimText.fontSize = UIsetup.skin.label.fontSize;
        finalScoreText.fontSize = Mathf.CeilToInt(scoreText.fontSize * 1.2f);

        // Applies the stored Bloom setting (on by default) to the main camera's SetBloom handler.
        Camera.main.SendMessage("SetBloom", PlayerPrefs.GetInt("Bloom", 1));

        if(gameOverUI)
            gameOverUI.gameObject.SetActive(false);

        if(pauseMenu)
            pauseMenu.gameObject.SetActive(false);
        if(coinsText)
            coinsText.text = PlayerData.GetUpgrade("Coins", 0).ToString();

        if(coinsAnimText)
            coinsAnimText.text = string.Empty;

        if(Social.localUser.authenticated) {
            StartCoroutine(GetHighScore());
        }
    }

    /// <summary>
    /// Waits a frame at a time for the request to finish, then only logs the response body.
    /// </summary>
    private IEnumerator GetHighScore() {
        WWW www = new WWW("https://www.googleapis.com/games/v1/players/me/leaderboards/LEADERBOARD_SCORE_ID/scores/ALL");
        while(!www.isDone)
            yield return null;
        Debug.Log("Scores URL fetch result:\n" + www.text);
    }
	
	// Update is called once per frame
	private void Update () {
        if(!initialFontSizeSet) {
            if(GameManager.Instance) {
                SetComboFontSizes();
            }
        }
        // Pausing is blocked during the unload animation, during a frozen message and once the
        // game-over timer has started to count.
        if(Input.GetKeyUp(KeyCode.Escape) && !(unloadingAnim && unloadingAnim.isPlaying) && !MessageFreeze.isFrozen && gameOverTime <= 0f) {
            isPaused = !isPaused;
            // A time scale of 0 also stops everything in this Update that is driven by
            // Time.deltaTime.
            Time.timeScale = isPaused ? 0 : 1;
            pauseMenu.gameObject.SetActive(isPaused);
        }
        if(GameManager.Instance.gameEnded) {
            // The first frame after the end reports the score once; later frames only advance the
            // timer.
            if(gameOverTime < 0f) {
                gameOverTime = 0f;
                //Updates leaderboards
                if(gpgs)
                    gpgs.UpdateScore(GameManager.Instance.currScore);
            }
            else {
                gameOverTime += Time.deltaTime;
            }
        }

        if(widthLerp >= 0f) {
            Rect progScrnRect = progressBar.pixelInset;
            // The speed follows runSpeed: at a runSpeed of 2 the animation takes half a second of
            // game time.
            widthLerp += Time.deltaTime * GameManager.Instance.runSpeed;
            progScrnRect.width = Mathf.Lerp(lastWidth, targetWidth, widthLerp);

            progressBar.pixelInset = progScrnRect;

            // Once the step passes 1 the end width becomes the start of the next animation and the
            // lerp goes idle.
            if(widthLerp >= 1f) {
                lastWidth = targetWidth;
                widthLerp = -1f;
            }
        }


        progressBar.color = Powerup.currentColor;

        // The animator is touched only when the wanted state differs, and the glow colour is set
        // just before it becomes visible.
        if(glowAnimator.GetBool("Visible") != (Powerup.currColorAmount >= 1f)) {
            if(Powerup.currColorAmount >= 1f){
                glowAnimator.guiTexture.color = Powerup.GetColorOf(Powerup.currentColorAlignment);
            }
            glowAnimator.SetBool("Visible", Powerup.currColorAmount >= 1f);
        }

        if(GameManager.Instance.blockProgress != lastProgress) {
            // Progress is clamped to 0–3 and shifted to –3–0; with progFactor 100, a blockProgress
            // of 1.5 gives a width of -150 and 3 or more gives 0.
            targetWidth = Mathf.Clamp(GameManager.Instance.blockProgress - 3f, -3f, 0f) * progFactor;
            // The first value is applied at once; later changes animate from the current width.
            if(lastProgress < 0f) {
                Rect r = progressBar.pixelInset;
                r.width = lastWidth = targetWidth;
                progressBar.pixelInset = r;
            }
            else {
                lastWidth = progressBar.pixelInset.width;
                widthLerp = 0f;
            }
            lastProgress = GameManager.Instance.blockProgress;
        }

        scoreText.text = GameManager.Instance.currScore.ToString();

    }

    private void OnGUI() {
        // Once the reload animation starts, no GUI is drawn, so no button can be pressed twice.
        if(isLoadingScene)
            return;

        if(UIsetup.skin)
            GUI.skin = UIsetup.skin;

        if(isPaused) {
            GUILayout.BeginArea(pauseMenuRect);
            GUILayout.BeginVertical();
            if(showExitPrompt) {
                GUILayout.FlexibleSpace();
                GUILayout.Label("Are you sure you want to exit? Your progress will not be saved.");
                if(GUILayout.Button("Yes")) {
                    Application.LoadLevel(menuSceneName);
                    // Time.timeScale is global and stays at 0 after a scene load unless it is
                    // reset here.
                    Time.timeScale = 1f;
                }
                if(GUILayout.Button("No")) {
                    showExitPrompt = false;
                }
                GUILayout.Label("Progress is saved at the end of each cylinder.");
                GUILayout.FlexibleSpace();
            }
            else {
                if(GUILayout.Button("Resume")) {
                    pauseMenu.gameObject.SetActive(false);
                    isPaused = false;
                    Time.timeScale = 1f;
                }
                int sfx = PlayerPrefs.GetInt("SFX", 1);
                if(GUILayout.Button("Sounds: " + (sfx == 1 ? "On" : "Off"))) {
                    PlayerPrefs.SetInt("SFX", sfx = (sfx == 1 ? 0 : 1));
                }
                int music = PlayerPrefs.GetInt("Music", 1);
                if(GUILayout.Button("Music: " + (music == 1 ? "On" : "Off"))) {

                    PlayerPrefs.SetInt("Music", music = (music == 1 ? 0 : 1));
                    // The Music setting is 0 or 1, so it doubles as the listener volume, muting or
                    // restoring all audio.
                    AudioListener.volume = music;
                }
                #region Pulsing
                if(GUILayout.Button(MusicPulseApply.pulseOn ? "Pulsing glow: On" : "Pulsing glow: Off")) {
                    MusicPulseApply.pulseOn = !MusicPulseApply.pulseOn;
                    PlayerPrefs.SetInt("Pulse_colours", MusicPulseApply.pulseOn ? 1 : 0);
                }
                #endregion Pulsing
                #region Bloom
                if(GUILayout.Button(PlayerPrefs.GetInt("Bloom", 1) == 1 ? "Visuals: High" : "Visuals: Normal")) {
                    PlayerPrefs.SetInt("Bloom", PlayerPrefs.GetInt("Bloom", 1) == 1 ? 0 : 1);
                    Camera.main.SendMessage("SetBloom", PlayerPrefs.GetInt("Bloom"));
                }
                #endregion Bloom
                if(GUILayout.Button("Exit to menu")) {
                    // The prompt appears only past difficulty 0 when no Continue_difficulty has
                    // been stored; otherwise the game leaves at once.
                    if(GameManager.Instance.currDifficulty > 0 && PlayerData.GetSetting("Continue_difficulty", 0) == 0)
                        showExitPrompt = true;
                    else {
                        Application.LoadLevel(menuSceneName);
                        Time.timeScale = 1f;
                    }
                }
                // Editor only: clears the stored continue point and reloads this scene.
                if(Application.isEditor && GUILayout.Button("Restart run")) {
                    PlayerData.RemoveSetting("Continue_difficulty");
                    Application.LoadLevel(Application.loadedLevel);
                    Time.timeScale = 1f;
                }
            }
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        if(gameOverTime > 0f) {
            // Buttons are 70% of the screen wide and 10% high.
            Rect gameOverRect = new Rect(0f, 0f, Screen.width * 0.7f, Screen.height * 0.1f);
            if(gameOverUI){
                if(!gameOverUI.gameObject.activeSelf) {
                    gameOverUI.gameObject.SetActive(true);
                    finalScoreText.text = "Final score\n" + GameManager.Instance.currScore;
                }
                gameOverRect.center = gameOverUI.GetScreenRect().center;
                // Flips the y to GUI coordinates and moves it down by 17.5% of the screen height;
                // with a height of 1000, a 100-high button centred at 600 gets a y of 1000 - (550
                // - 175) = 625.
                gameOverRect.y = Screen.height - (gameOverRect.y - Screen.height * 0.175f);
            }
            else {
                gameOverRect.center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            }
            

            // Buttons appear half a second after the game-over screen.
            if(gameOverTime > 0.5f) {
                if(GUI.Button(gameOverRect, "Try again")) {
                    // With an unloading animation the reload waits for its clip to finish; without
                    // one the scene reloads at once.
                    isLoadingScene = unloadingAnim != null;
                    if(isLoadingScene)
                        unloadingAnim.Play("unloading-reload");
                    else
                        Application.LoadLevel(Application.loadedLevel);
                }
                // Vector2.up adds to y, which moves down in GUI coordinates; each button sits 0.9
                // of a button height below the last, overlapping slightly.
                gameOverRect.center += Vector2.up * gameOverRect.height * 0.9f;
                if(GUI.Button(gameOverRect, new GUIContent(" Post score", facebookIcon)) && facebook) {
                    facebook.PostToFb(GameManager.Instance.currScore);
                }
                gameOverRect.center += Vector2.up * gameOverRect.height * 0.9f;

                // The Leaderboards button and its offset appear only when signed in, so Exit to
                // menu leaves no gap.
                if(Social.localUser.authenticated) {
                    if(GUI.Button(gameOverRect, "Leaderboards"))
                        if(gpgs)
                            gpgs.ShowLeaderboard();
                    gameOverRect.center += Vector2.up * gameOverRect.height * 0.9f;
                }
                if(GUI.Button(gameOverRect, "Exit to menu")) {
                    Application.LoadLevel(menuSceneName);
                }
            }
        }

        if(Protagonist.Instance) {
            int healthIndex = 0;
            // One heart per 10 points of maxHealth; with 30 there are hearts for 0, 10 and 20.
            for(int i = 0; i < Protagonist.Instance.maxHealth; i += 10) {
                Rect heartPos = new Rect(heartRect);
                heartPos.center += Vector2.right * healthIndex * heartRect.width;
                GUI.Label(heartPos, healthEmpty);

                // An empty heart is drawn first and covered when health passes i: with 25 health
                // the first two hearts are full (25 and 15 left) and the third half (5 left); 9
                // left already counts as full.
                if(Protagonist.Instance.health > i)
                    GUI.Label(heartPos, (Protagonist.Instance.health - i) >= 9 ? healthFull : healthHalf);

                healthIndex++;
            }
            healthIndex = 0;
            if(Protagonist.Instance.shield > 0) {
                // One shield icon per 10 shield points, rounded up (15 gives 2), drawn one heart
                // height below the hearts.
                for(int i = 0; i < Protagonist.Instance.shield; i += 10) {
                    Rect heartPos = new Rect(heartRect);
                    heartPos.center += new Vector2(healthIndex * heartRect.width, heartRect.height);
                    GUI.Label(heartPos, healthShield);
                    healthIndex++;
                }
            }
        }
        // Font sizes depend on the number of digits, so they are recomputed only when the combo
        // value changes.
        if(lastCombo != GameManager.Instance.currCombo) {
            SetComboFontSizes();
            lastCombo = GameManager.Instance.currCombo;
        }
        // The rich-text size tag draws the "x" at 60% of the number's size.
        GUI.Label(comboRect, "<size=" + smallComboFontSize + ">x</size>" + GameManager.Instance.currCombo, comboTextStyle);
    }

    // Called by the event at the end of the "unloading-reload" clip.
    private void ReloadLevel() {
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// The floating increment text plays its animation only for positive increments; otherwise only
    /// the total changes.
    /// </summary>
    public void SetNumCoins(int numCoins, int increment = 0) {
        if(coinsText) {
            coinsText.text = numCoins.ToString();
        }
        if(coinsAnimText && increment > 0) {
            coinsAnimText.text = "+" + increment;
            coinsAnimText.animation.Play();
        }
    }

    private void SetComboFontSizes() {
        // Width × 0.375 is divided by 4 plus the digit count from Log10: with a width of 1000, a
        // combo of 5 gives 75, 50 gives 63 and 1 gives 94. A combo of 0 makes Log10 negative
        // infinity and the size comes out as 0.
        comboTextStyle.fontSize = Mathf.CeilToInt((Screen.width * 0.075f * 5f) / (4f + Mathf.Ceil(Mathf.Log10(GameManager.Instance.currCombo))));
        smallComboFontSize = Mathf.CeilToInt(comboTextStyle.fontSize * 0.6f);
    }
}
