/*
 * Immediate-mode shop screen listing CostChart upgrades across pages, reading levels and coins
 * through PlayerData and writing them back after a Yes on a confirmation view. Start trims the
 * upgrade and page arrays and then disables the component; enabling shows the shop (OnEnable
 * refreshes levels), and Escape or Back disables it again. A purchase spends upgradeCosts at the
 * current level index, raises the stored level or selects a group member, applies alsoUpgrade
 * entries, and calls Refresh. newGameMenu is a separate method that draws paid starting options
 * into whatever GUI layout calls it.
 */
using UnityEngine;

[System.Serializable]
public class ListCondition
{
    public string upgradeName;
    public int atLevel;
    public bool listIfGreater;
}

[System.Serializable]
public class CostChart
{
    public string name;
    public string upgradeData;
    public UpgradeGroup upgradeGroup;
    public ListCondition listCondition;
    public string buttonText = "Cost : ";
    public string flavourText = string.Empty;
    public Texture2D icon;
    public UpgradeGroup[] alsoUpgrade;
    public int[] upgradeCosts;
    public bool nextNewGame = true;
    public bool canBuyMidContinue = true;

    public int level { get; set; }
    public int maxLevel
    {
        get
        {
            if(maxLev < 0)
            {
                // Leveled entries have one level per cost; group entries have exactly one level.
                // The result is cached, -1 meaning not yet computed.
                maxLev = upgradeGroup.name == string.Empty ? upgradeCosts.Length : 1;
            }

            return maxLev;
        }
    }
    private int maxLev = -1;
}

public class ShopGUI : MonoBehaviour
{
    public Texture2D inactiveTex;
    public CostChart[] upgrades;
    public Texture2D coinsIcon;
    public Texture2D levelOnButton;
    public Texture2D levelOffButton;

    /// <summary>
    /// A value of 0 or more cuts the list after that index in Start; -1 keeps every entry.
    /// </summary>
    public int listUpto = -1;

    /// <summary>
    /// Index of the first upgrade on each page, assumed ascending; Start makes sure it begins with
    /// 0.
    /// </summary>
    public int[] nextPageAt = new int[] { 0, 3 };

    private int coins;
    private GUIStyle inactiveStyle;
    private GUIStyle levelOnStyle;
    private GUIStyle levelOffStyle;
    private Rect menuArea;
    private bool activeContinue;
    private CostChart confirmUpgrade;
    private int currentPage = 0;
    /// <summary>
    /// Starts as a fraction of screen height and becomes pixels in Start.
    /// </summary>
    private float coinsIconHeight = 0.05f;
    /// <summary>
    /// Treated as a fraction of screen width while below 1, and replaced by pixels on the first
    /// icon drawn, e.g. 0.1 on a 1080-wide screen gives 108.
    /// </summary>
    public float iconSize = 0.1f;

    void Start()
    {
        Refresh();

        coinsIconHeight *= Screen.height;

        menuArea = new Rect(Screen.width * 0.1f, Screen.height * 0.075f, Screen.width * 0.8f, Screen.height * 0.875f);

        // E.g. listUpto 4 with 8 entries keeps indexes 0 to 4; out-of-range values leave the array
        // alone.
        if(listUpto >= 0 && listUpto < upgrades.Length - 1)
        {
            System.Array.Resize(ref upgrades, listUpto + 1);
        }

        if(nextPageAt.Length == 0)
        {
            nextPageAt = new int[1];
        }
        else if(nextPageAt[0] != 0)
        {
            // Shifts every entry right and puts 0 first, e.g. {3, 6} becomes {0, 3, 6}.
            System.Array.Resize(ref nextPageAt, nextPageAt.Length + 1);
            for(int i = nextPageAt.Length - 1; i > 0; i--)
            {
                nextPageAt[i] = nextPageAt[i - 1];
            }
            nextPageAt[0] = 0;
        }

        // Cuts the list at the first page start that has no upgrade, e.g. 5 upgrades turn {0, 3,
        // 6} into {0, 3}.
        for(int i = 0; i < nextPageAt.Length; i++)
        {
            if(nextPageAt[i] < upgrades.Length)
            {
                continue;
            }

            System.Array.Resize(ref nextPageAt, i);
            break;
        }

        // Hidden until something enables the component.
        this.enabled = false;
    }

    void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape first backs out of a confirmation and only closes the shop on a second press.
            if(confirmUpgrade != null)
            {
                confirmUpgrade = null;
            }
            else
            {
                this.enabled = false;
            }
        }
    }

    void OnEnable()
    {
        Refresh();
        // A positive saved "Continue_difficulty" marks a continue in progress, which hides entries
        // not allowed mid-continue.
        activeContinue = PlayerData.GetSetting("Continue_difficulty", 0) > 0;
    }

    private void Refresh()
    {
        coins = PlayerData.GetUpgrade("Coins", 0);

        foreach(CostChart upgrade in upgrades)
        {
            if(upgrade.upgradeGroup.name == string.Empty)
            {
                upgrade.level = PlayerData.GetUpgrade(upgrade.upgradeData, 0);
            }
            else
            {
                // A group entry has level 1 only when the group's stored value equals its own
                // index, so buying another member of the group drops this one to 0.
                upgrade.level = PlayerData.GetUpgrade(upgrade.upgradeGroup.name, 0) == upgrade.upgradeGroup.index ? 1 : 0;
            }
        }
    }

    void OnGUI()
    {
        GUI.skin = UIsetup.skin;

        // Built on the first OnGUI call, after the skin above is set, so the inactive style copies
        // that skin's button.
        if(inactiveStyle == null)
        {
            inactiveStyle = new GUIStyle(GUI.skin.button);
            inactiveStyle.normal.background = inactiveTex;

            levelOnStyle = new GUIStyle();
            levelOnStyle.normal.background = levelOnButton;
            levelOffStyle = new GUIStyle();
            levelOffStyle.normal.background = levelOffButton;
        }

        GUILayout.BeginArea(menuArea);
        GUILayout.BeginVertical();

        GUILayout.Label(new GUIContent(" " + coins, coinsIcon), GUILayout.Height(coinsIconHeight));

        GUILayout.Space(Screen.height * 0.03f);

        if(confirmUpgrade != null)
        {
            string buyUp;
            if(confirmUpgrade.upgradeGroup.name == string.Empty)
            {
                buyUp = (confirmUpgrade.maxLevel == 1 ? "Buy " : "Upgrade ");
            }
            else
            {
                buyUp = "Switch to ";
            }

            GUILayout.Label(buyUp + confirmUpgrade.name + " for");
            // For a group entry the level is 0 while unselected, so its first cost is shown and
            // charged.
            GUILayout.Label(new GUIContent(" " + confirmUpgrade.upgradeCosts[confirmUpgrade.level], coinsIcon), GUILayout.Height(coinsIconHeight));
            GUILayout.Label("Are you sure?");

            GUILayout.BeginHorizontal();

            if(GUILayout.Button("Yes"))
            {
                coins -= confirmUpgrade.upgradeCosts[confirmUpgrade.level];
                PlayerData.SetUpgrade("Coins", coins);
                if(confirmUpgrade.upgradeGroup.name == string.Empty)
                {
                    PlayerData.SetUpgrade(confirmUpgrade.upgradeData, confirmUpgrade.level + 1);
                }
                else
                {
                    PlayerData.SetUpgrade(confirmUpgrade.upgradeGroup.name, confirmUpgrade.upgradeGroup.index);
                }

                // Extra group selections are written alongside the purchase, each setting its
                // group's stored value to its index.
                foreach(var otherUpgrade in confirmUpgrade.alsoUpgrade)
                {
                    PlayerData.SetUpgrade(otherUpgrade.name, otherUpgrade.index);
                }

                Refresh();
                confirmUpgrade = null;
            }
            if(GUILayout.Button("No"))
            {
                confirmUpgrade = null;
            }

            GUILayout.EndHorizontal();

            GUILayout.Space(Screen.height * 0.033f);

            // The Yes and No buttons above may have cleared confirmUpgrade this pass, hence the
            // null checks.
            if(confirmUpgrade != null && !string.IsNullOrEmpty(confirmUpgrade.flavourText))
            {
                GUILayout.Label(confirmUpgrade.flavourText + "\n");
            }

            if(confirmUpgrade != null && confirmUpgrade.nextNewGame)
            {
                GUILayout.Label("This upgrade will be activated the next time you start a new game.");
            }

            GUILayout.FlexibleSpace();
        }
        else
        {
            bool changeAvailableNote = false;
            // Runs to the next page's start, or to the end of the list on the last page, e.g. {0,
            // 3} with 5 upgrades shows 0 to 2, then 3 to 4.
            for(int i = nextPageAt[currentPage]; i < (currentPage == nextPageAt.Length - 1 ? upgrades.Length : nextPageAt[currentPage + 1]); i++)
            {
                if(i >= upgrades.Length)
                {
                    break;
                }

                CostChart upgrade = upgrades[i];

                if(upgrade.listCondition.upgradeName != string.Empty)
                {
                    int requiredValue = PlayerData.GetUpgrade(upgrade.listCondition.upgradeName, 0);

                    // With listIfGreater the entry shows only when the stored value is above
                    // atLevel, otherwise only when below it, e.g. atLevel 2 and stored 2 hides it
                    // either way.
                    if(upgrade.listCondition.listIfGreater ? requiredValue <= upgrade.listCondition.atLevel : requiredValue >= upgrade.listCondition.atLevel)
                    {
                        continue;
                    }
                }

                // Hidden while a continue is active, and the note below explains why.
                if(!upgrade.canBuyMidContinue && activeContinue)
                {
                    changeAvailableNote = true;
                    continue;
                }

                if(upgrade.icon)
                {
                    if(iconSize < 1f)
                    {
                        iconSize = Screen.width * this.iconSize;
                    }

                    // Opens a horizontal and a vertical group that the matching icon check further
                    // down must close.
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(upgrade.icon, GUILayout.Width(iconSize), GUILayout.Height(iconSize));

                    GUILayout.BeginVertical();
                }

                GUILayout.Label(upgrade.name);

                if(upgrade.maxLevel > 1)
                {
                    GUILayout.BeginHorizontal();
                    // One pip per level, filled up to the current level.
                    for(int j = 1; j <= upgrade.maxLevel; j++)
                    {
                        GUILayout.Label(string.Empty, j <= upgrade.level ? levelOnStyle : levelOffStyle, GUILayout.Height(iconSize * 0.4f));
                    }
                    GUILayout.EndHorizontal();
                }

                // Maxed entries show a status label; unaffordable ones show their cost disabled;
                // others get a button, labeled "Free" when the cost is 0, that opens the
                // confirmation view.
                if(upgrade.level >= upgrade.maxLevel)
                {
                    GUILayout.Label(upgrade.upgradeGroup.name == string.Empty ? (upgrade.maxLevel == 1 ? "Upgraded" : "Maxed out") : "Selected", inactiveStyle);
                }
                else if(coins < upgrade.upgradeCosts[upgrade.level])
                {
                    GUILayout.Label(upgrade.buttonText + upgrade.upgradeCosts[upgrade.level], inactiveStyle);
                }
                else
                {
                    if(GUILayout.Button(upgrade.upgradeCosts[upgrade.level] == 0 ? "Free" : upgrade.buttonText + upgrade.upgradeCosts[upgrade.level]))
                    {
                        confirmUpgrade = upgrade;
                    }
                }

                if(upgrade.icon)
                {
                    GUILayout.EndVertical();
                    GUILayout.EndHorizontal();
                }

                GUILayout.Space(Screen.height * 0.02f);
            }

            if(changeAvailableNote)
            {
                GUILayout.Label("Skins are unavailable while a continue is active.\n\nCome back after finishing your current climb.");
            }

            GUILayout.FlexibleSpace();

            GUILayout.Space(Screen.height * 0.015f);

            GUILayout.BeginHorizontal();

            if(currentPage > 0)
            {
                // An empty space of equal width stands in for a missing arrow so Back keeps its
                // place.
                if(GUILayout.Button("<<", GUILayout.Width(Screen.width * 0.24f)))
                {
                    currentPage--;
                }
            }
            else
            {
                GUILayout.Space(Screen.width * 0.24f);
            }

            if(GUILayout.Button("Back", GUILayout.Width(Screen.width * 0.32f)))
            {
                this.enabled = false;
            }

            if(currentPage < nextPageAt.Length - 1)
            {
                if(GUILayout.Button(">>", GUILayout.Width(Screen.width * 0.24f)))
                {
                    currentPage++;
                }
            }
            else
            {
                GUILayout.Space(Screen.width * 0.24f);
            }

            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();
        GUILayout.EndArea();

        // Debug builds only: wipes upgrades, then reads "Coins" with 25000 as the fallback and
        // stores that back.
        if(Debug.isDebugBuild && GUI.Button(new Rect(Screen.width * 0.7f, 0f, Screen.width * 0.35f, Screen.height * 0.1f), "Reset"))
        {
            PlayerData.ResetUpgrades();
            coins = PlayerData.GetUpgrade("Coins", 25000);
            PlayerData.SetUpgrade("Coins", coins);
            Refresh();
        }
    }

    /// <summary>
    /// Returns 0, 4 or 9 for the start option clicked this pass and -1 if none; paid options appear
    /// only when their setting is positive and deduct coins at once. It uses the coins value loaded
    /// by Refresh.
    /// </summary>
    public int newGameMenu()
    {
        // Built here too since this method may be drawn before this component's own OnGUI has run.
        if(inactiveStyle == null)
        {
            inactiveStyle = new GUIStyle(GUI.skin.button);
            inactiveStyle.normal.background = inactiveTex;
        }

        GUILayout.Label(new GUIContent(" " + coins, coinsIcon), GUILayout.Height(coinsIconHeight));

        if(GUILayout.Button("Start at 1X"))
        {
            return 0;
        }

        if(PlayerData.GetSetting("StartAt5", 0) > 0)
        {
            if(coins >= 150)
            {
                if(GUILayout.Button("Start at 5X\nCost : 150"))
                {
                    coins -= 150;
                    PlayerData.SetUpgrade("Coins", coins);
                    return 4;
                }
            }
            else
            {
                GUILayout.Label("Start at 5X\nCost : 150", inactiveStyle);
            }
        }

        if(PlayerData.GetSetting("StartAt10", 0) > 0)
        {
            if(coins >= 1000)
            {
                if(GUILayout.Button("Start at 10X\nCost : 1000"))
                {
                    coins -= 1000;
                    PlayerData.SetUpgrade("Coins", coins);
                    return 9;
                }
            }
            else
            {
                GUILayout.Label("Start at 10X\nCost : 1000", inactiveStyle);
            }
        }

        return -1;
    }
}
