using UnityEngine;

public class DataManager
{
    /// <summary>
    /// Levels[i] is "Level"+(i+1); its second child is the lock that UIManager.OnLevelSelect reads.
    /// </summary>
    public static void OnStart(int reachedLevelNumber)
    {
        GameObject[] levels = UIManager.instance.Levels;
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].transform.GetChild(1).gameObject.SetActive(i + 1 > reachedLevelNumber);
        }
    }

    /// <summary>
    /// Only finishing the reached level moves it on: "LevelCompleted" is saved and the next level
    /// unlocked.
    /// </summary>
    public static int OnLevelComplete(int reachedLevelNumber, string levelName, int stars)
    {
        int level = int.Parse(levelName.Substring(5));
        if (level == reachedLevelNumber)
        {
            PlayerPrefs.SetInt("LevelCompleted", level);
            reachedLevelNumber++;
            OnStart(reachedLevelNumber);
        }
        return reachedLevelNumber;
    }
}
