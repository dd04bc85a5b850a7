/*
 * Persists tutorials seen, settings, upgrades and achievements as JSON files under
 * Application.persistentDataPath, held in static collections shared by every instance. Awake loads
 * each file into its collection and records its path; the static getters read from memory, and
 * every setter rewrites the whole file. Awake must run before any setter or reset, since those
 * write to or delete the paths it sets. Removing the last entry of a dictionary deletes its file
 * instead of writing an empty one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using MiniJSON;

/// <summary>
/// A name and value pair for passing several settings to BatchSettings in one call.
/// </summary>
public struct StrInt
{
	public string name;
	public int value;

	public StrInt(string myname, int myvalue)
	{
		name = myname;
		value = myvalue;
	}
}

public class PlayerData : MonoBehaviour 
{
	private static List<string> tutorials = new List<string>();
	private static Dictionary<string, int> settings = new Dictionary<string, int>();
	private static Dictionary<string, int> upgrades = new Dictionary<string, int>();
	private static Dictionary<string, int> achievements = new Dictionary<string, int>();

	private static string tutorialPath;
	private static string settingsPath;
	private static string upgradesPath;
	private static string achievementsPath;

	void Awake()
	{
		// Loading only into an empty collection keeps a later Awake from adding entries twice,
		// which for the dictionaries would throw on duplicate keys; a file that loads as empty is
		// read again next time.
		if(tutorials.Count == 0)
		{
			tutorialPath = Application.persistentDataPath + "/tutorials.pd";
			if(File.Exists(tutorialPath))
			{
				print("Tutorials file found at "+tutorialPath);

				// The file must hold a JSON array; each item is stored by its ToString text.
				List<object> loadedTutorials = (List<object>)Json.Deserialize(File.ReadAllText(tutorialPath));

				foreach(object tutorial in loadedTutorials)
				{
					tutorials.Add(tutorial.ToString());
				}
			}
			else
			{
				print("Tutorials file not found at "+tutorialPath);
			}
		}
		if(settings.Count == 0)
		{
			settingsPath = Application.persistentDataPath + "/settings.pd";
			if(File.Exists(settingsPath))
			{
				print("Settings file found at "+settingsPath);

				Dictionary<string, object> loadedSettings = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(settingsPath));

				foreach(KeyValuePair<string, object> kvp in loadedSettings)
				{
					// Values are read back through their text, so each must be an integer or
					// int.Parse throws.
					settings.Add(kvp.Key, int.Parse(kvp.Value.ToString()));
				}
			}
			else
			{
				print("Settings file not found at "+settingsPath);
			}
		}
		if(upgrades.Count == 0)
		{
			upgradesPath = Application.persistentDataPath + "/upgrades.pd";
			if(File.Exists(upgradesPath))
			{
				print("Upgrades file found at "+upgradesPath);

				Dictionary<string, object> loadedUpgrades = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(upgradesPath));

				foreach(KeyValuePair<string, object> kvp in loadedUpgrades)
				{
					upgrades.Add(kvp.Key, int.Parse(kvp.Value.ToString()));
				}
			}
			else
			{
				print("Upgrades file not found at "+upgradesPath);
			}
		}
		if(achievements.Count == 0)
		{
			achievementsPath = Application.persistentDataPath + "/achievements.pd";
			if(File.Exists(achievementsPath))
			{
				print("Achievements file found at "+achievementsPath);
				
				Dictionary<string, object> loadedAchievements = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(achievementsPath));
				
				foreach(KeyValuePair<string, object> kvp in loadedAchievements)
				{
					achievements.Add(kvp.Key, int.Parse(kvp.Value.ToString()));
				}
			}
			else
			{
				print("Achievements file not found at "+achievementsPath);
			}
		}
	}
	
	public static bool TutorialShown(string tutorialName)
	{
		return tutorials.Contains(tutorialName);
	}
	
	public static void AddTutorial(string tutorialName)
	{
		// A duplicate name returns before the file is rewritten.
		if(tutorials.Contains(tutorialName))
		{
			return;
		}
		
		tutorials.Add(tutorialName);
		
		File.WriteAllText(tutorialPath, Json.Serialize(tutorials));

		print("Tutorials file written to "+tutorialPath);
	}
	
	/// <summary>
	/// Clears memory first, so the list is empty even if deleting the file fails; the failure is
	/// only printed.
	/// </summary>
	public static void ResetTutorials()
	{
		tutorials.Clear();
		
		try
		{
			File.Delete(tutorialPath);

			print("Tutorials file deleted from "+tutorialPath);
		}
		catch(System.Exception)
		{
			print("Tutorials file not deleted");
		}
	}

	
	public static int GetSetting(string settingName, int defaultValue = 0)
	{
		// Returns defaultValue for an unknown name without storing it.
		return settings.ContainsKey(settingName) ? settings[settingName] : defaultValue;
	}
	
	public static void SetSetting(string settingName, int value)
	{
		settings[settingName] = value;
		
		File.WriteAllText(settingsPath, Json.Serialize(settings));

		print("Settings file written to "+settingsPath);
	}

	public static void RemoveSetting(string settingName)
	{
		if(!settings.ContainsKey(settingName))
		{
			return;
		}
		
		settings.Remove(settingName);

		// An emptied dictionary goes to ResetSettings, which deletes the file rather than writing
		// empty JSON.
		if(settings.Count == 0)
		{
			print("No settings left");
			ResetSettings();
			return;
		}
		
		File.WriteAllText(settingsPath, Json.Serialize(settings));

		print("Settings file written to "+settingsPath);
	}

	/// <summary>
	/// Applies every pair first and writes the file once, instead of once per setting as SetSetting
	/// would; a later pair with a repeated name overwrites an earlier one.
	/// </summary>
	public static void BatchSettings(params StrInt[] newSettings)
	{
		foreach(StrInt s in newSettings)
		{
			settings[s.name] = s.value;
		}
		File.WriteAllText(settingsPath, Json.Serialize(settings));

		print("Settings batch updated, file written to "+settingsPath);
	}

	public static void ResetSettings()
	{
		settings.Clear();
		
		try
		{
			File.Delete(settingsPath);
			
			print("Settings file deleted from "+settingsPath);
		}
		catch(System.Exception)
		{
			print("Settings file not deleted");
		}
	}

	
	public static int GetUpgrade(string upgradeName, int defaultValue = 0)
	{
		return upgrades.ContainsKey(upgradeName) ? upgrades[upgradeName] : defaultValue;
	}
	
	public static void SetUpgrade(string upgradeName, int value)
	{
		upgrades[upgradeName] = value;
		
		File.WriteAllText(upgradesPath, Json.Serialize(upgrades));

		print("Upgrades file written to "+upgradesPath);
	}
	
	public static void RemoveUpgrade(string upgradeName)
	{
		if(!upgrades.ContainsKey(upgradeName))
		{
			return;
		}
		
		upgrades.Remove(upgradeName);
		
		if(upgrades.Count == 0)
		{
			print("No upgrades left");
			ResetUpgrades();
			return;
		}
		
		File.WriteAllText(upgradesPath, Json.Serialize(upgrades));

		print("Upgrades file written to "+upgradesPath);
	}
	
	public static void ResetUpgrades()
	{
		upgrades.Clear();
		
		try
		{
			File.Delete(upgradesPath);

			print("Upgrades file deleted from "+upgradesPath);
		}
		catch(System.Exception)
		{
			print("Upgrades file not deleted");
		}
	}


	public static int GetAchievement(string achievementID, int defaultValue = 0)
	{
		return achievements.ContainsKey(achievementID) ? achievements[achievementID] : defaultValue;
	}

	public static Dictionary<string, int> GetAllAchievements()
	{
		// Returns the live dictionary, so changes made through it show in GetAchievement at once
		// but reach the file only with the next write.
		return achievements;
	}

	public static void SetAchievement(string achievementID, int value)
	{
		// Adds or overwrites the value, then rewrites all achievements to the file.
		achievements[achievementID] = value;
		
		File.WriteAllText(achievementsPath, Json.Serialize(achievements));

		print("Achievements file written to "+achievementsPath);
	}
	
	public static void RemoveAchievement(string achievementID)
	{
		if(!achievements.ContainsKey(achievementID))
		{
			return;
		}
		
		achievements.Remove(achievementID);
		
		if(achievements.Count == 0)
		{
			print("No achievements left to be updated");
			ResetAchievements();
			return;
		}
		
		File.WriteAllText(achievementsPath, Json.Serialize(achievements));

		print("Achievements file written to "+achievementsPath);
	}
	
	public static void ResetAchievements()
	{
		achievements.Clear();
		
		try
		{
			File.Delete(achievementsPath);
			
			print("Achievements file deleted from "+achievementsPath);
		}
		catch(System.Exception)
		{
			print("Achievements file not deleted");
		}
	}
}
