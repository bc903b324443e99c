/*
 * Controls the menu and in-game flow: home, level select, bike selection, settings, help, pause,
 * game over and level complete. Static members such as instance, isGameStart, currentLevel and
 * currentLevelName carry state across scenes and into other classes. A level starts from
 * OnLevelSelect, ClickLevel or OnNextLevel, which set currentLevelName and run LoadLevel.
 * OnGameComplete stops play and starts ScoreCounting. ScoreCounting counts the score up, awards
 * stars against minScore, and then hands the result to UIGamePlay.Win and
 * DataManager.OnLevelComplete. Escape is handled in Update according to which panel is showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UIManager : MonoBehaviour {
    /// <summary>
    /// Cleared during repositioning, menu setup and level completion, and set again after the
    /// delays in LoadLevel, FadeInOut and WaitToRegenerateBike.
    /// </summary>
    public static bool isGameStart;
    public UIScrollView levelScrollView;
    public UIPanel homePanel;
    public UIPanel levelPanel;
    public UIPanel mainPanel;
    public UIPanel loadingpanel;
    public UIPanel inGamePlayPanel;
    public UIPanel pausePanel;
    public UIPanel levelCompletePanel;
    public UIPanel gameOverPanel;
    public UIPanel fadepanel;
    public UIPanel bikeSelectionPanel;
    public UIPanel instructionPanel;

    public GameObject setting;
    public GameObject home;
    public UISprite checkmarkON;
    public UISprite checkmarkOFF;

    public GameObject[] Levels;
    /// <summary>
    /// This is the first-star threshold for each level. The second and third stars need 500 and
    /// 1000 more.
    /// </summary>
    public int[] minScore;
    public int[] coinsPerLevel;
    public List<Transform> Bikes;

    public UILabel flipLabel;
    public UILabel levelDisplay;
    public UILabel collectedCoins;
    public UILabel scoreDisplay;
    public Transform coinImage;

    public GameObject levelScreen1;
    public GameObject levelScreen2;
    public GameObject levelScreen3;

    public UISlider loadingSlider;

    public Transform leftArrow;
    public Transform rightArrow;

    public Transform bikeLeftArrow;
    public Transform bikeRightArrow;

    public Transform play;
    public Transform settings;
    public Transform upgrades;

    public GameObject NextlevelButton;

    TweenPosition homePanelPosition;
    TweenPosition levelPanelPosition;
    TweenPosition playPosition;
    TweenPosition settingsPosition;
    TweenPosition upgradesPosition;
    /// <summary>
    /// Starts at the stored LevelCompleted plus one, and is then replaced by whatever
    /// DataManager.OnLevelComplete returns.
    /// </summary>
    int reachedLevelNumber;

    public static string currentLevelName;
    public static int currentLevel;
    DataStore ds;
    string data;
    bool canContinue;
    bool isLevelPanelOpen;
    /// <summary>
    /// Works as a lock for the bike carousel. An arrow press clears it, and moveBike sets it again
    /// when a slide ends.
    /// </summary>
    public static bool isLeftOrRight;
    public int bikeCounter;
    public bool isRepositionedBike;
    public Vector3 newBikePos;

    public UISlider Temp;



    static int launchCount;
    /// <summary>
    /// Counts completions and goes back to 0 at 5, but only inside the online branch of
    /// OnGameComplete.
    /// </summary>
    int count;
    bool LevelCompleteCheck;
   public static UIManager instance=null;
    void Awake()
    {
        Application.targetFrameRate = 60;
        instance = this;
        if (PlayerPrefs.HasKey("LevelCompleted"))
        {
            // A stored LevelCompleted of 4 gives 5. With no key, the value is 1.
            reachedLevelNumber = PlayerPrefs.GetInt("LevelCompleted") + 1;
        }
        else
        {
            reachedLevelNumber = 1;
        }

        DataManager.OnStart(reachedLevelNumber);
        isGameStart = false;

    }

    void Start()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable && Application.platform != RuntimePlatform.OSXEditor)
        {
            // launchCount is static, so it keeps counting across scene reloads for the whole run.
            launchCount++;
        }
        if (!PlayerPrefs.HasKey("SOUND"))
        {
            PlayerPrefs.SetString("SOUND", "ON");
        }
        isLeftOrRight = true;
        // The tweens are cached here, so OnPlay and OnBack must not run before Start.
        homePanelPosition = homePanel.GetComponent<TweenPosition>();
        levelPanelPosition = levelPanel.GetComponent<TweenPosition>();
        playPosition = play.GetComponent<TweenPosition>();
        settingsPosition = settings.GetComponent<TweenPosition>();
        upgradesPosition = upgrades.GetComponent<TweenPosition>();
    }

    /// <summary>
    /// All the checks below run in the same frame for one key press. canContinue stops the press that
    /// paused the game from also resuming it.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Taken before the checks below, so a press that leaves settings or the level panel
            // does not also quit.
            bool atHome = !setting.gameObject.activeSelf && !isLevelPanelOpen;
            if (inGamePlayPanel.gameObject.activeSelf)
            {
                OnPause();
                // With OnPause's time scale of 0.000001, this wait of 0.000001 scaled seconds
                // lasts about one real second before Escape can resume.
                StartCoroutine("FalseBooleanValue");
            }
            // An alpha of exactly 1 means the level panel is fully shown. The panels are hidden by
            // alpha, not deactivated.
            if (levelPanel.alpha == 1)
            {
                OnBack();
            }
            if (pausePanel.gameObject.activeSelf && canContinue)
            {
                OnContinue();
                canContinue = false;
            }
            if (setting.gameObject.activeSelf)
            {
                OnSettingBack();
            }
            // Escape quits only from the home screen of the scene at build index 0.
            if (Application.loadedLevel < 1 && atHome)
            {
                Application.Quit();
            }
        }
    }
    public void  OnupGrade()
    {
        homePanel.gameObject.SetActive(false);
        bikeSelectionPanel.gameObject.SetActive(true);

    }
    IEnumerator FalseBooleanValue()
    {
        yield return new WaitForSeconds(0.000001f);
        canContinue = true;
    }
    public void OnLevelSelect()
    {
        // A level button whose second child is active is ignored.
        if (!UIButton.current.transform.GetChild(1).gameObject.activeSelf )
        {
            currentLevelName = UIButton.current.name;
            // The button name must be "Level" followed by digits: "Level12" gives 12. Any other
            // form makes int.Parse throw.
            currentLevel = int.Parse(currentLevelName.Substring(5));
            PlayerPrefs.SetInt("LevelCurr", currentLevel);
            loadingpanel.gameObject.SetActive(true);
            StartCoroutine("LoadLevel");
            levelPanel.alpha = 0;            
            homePanel.alpha = 0;            
        }
    }

    public void ClickLevel( string level)
    {
        currentLevelName = level;
        currentLevel = int.Parse(currentLevelName.Substring(5));
        PlayerPrefs.SetInt("LevelCurr", currentLevel);
        StartCoroutine("LoadLevel");
    }
    IEnumerator LoadLevel()
    {
        // The load is not awaited. The counters are reset and play starts after a fixed 0.5
        // seconds, whether or not the scene has finished loading.
        Application.LoadLevelAsync(currentLevelName);
        yield return new WaitForSeconds(0.5f);
        BikeController.coinsCollected = 0;
        BikeController.score = 0;
        isGameStart = true;
        SoundManger.instance.EngineSound();
        BikeController.score = 0;
        BikeController.coinsCollected = 0;
        
        if (!PlayerPrefs.HasKey("isForFirstTime"))
        {
            PlayerPrefs.SetInt("isForFirstTime", 1);
        }
        if (Application.internetReachability != NetworkReachability.NotReachable && Application.platform != RuntimePlatform.OSXEditor)
        {
           
            // Re-arms the once-per-level check in OnGameComplete, but only in the online branch.
            LevelCompleteCheck = false;
        }

    }
    public void OnHelp()
    {
        homePanel.gameObject.SetActive(false);
        instructionPanel.gameObject.SetActive(true);
        // Child index 1 of the instruction panel is shown here and hidden again in OnHelpback.
        instructionPanel.transform.GetChild(1).gameObject.SetActive(true);
    }

    public void OnHelpback()
    {
        instructionPanel.transform.GetChild(1).gameObject.SetActive(false);
        homePanel.gameObject.SetActive(true);
        instructionPanel.gameObject.SetActive(false);  
    }

    public void OnMoreGames()
    {
    }
    public void OnReview()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.motogame");
    }

    public void OnNextLevel()
    {
        BikeController.score = 0;
        BikeController.coinsCollected = 0;
        ResetStars();
        // Relies on UIGamePlay.NextLevel having already incremented LevelCurr.
        currentLevel= PlayerPrefs.GetInt("LevelCurr");
        currentLevelName ="Level"+ currentLevel;
        Debug.Log("OnNext");
        StartCoroutine("LoadLevel");
    }

    public void OnBack()
    {
        isLevelPanelOpen = false;
        homePanelPosition.PlayReverse();
        levelPanelPosition.PlayReverse();

        // Delays of 0.8, 1.0 and 1.2 seconds bring the three buttons back one after another;
        // OnPlay sends them away together at 0.8.
        playPosition.delay = 0.8f;
        settingsPosition.delay = 1f;
        upgradesPosition.delay = 1.2f;
        playPosition.Play();
        settingsPosition.Play();
        upgradesPosition.Play();
    }

    public void OnRepos()
    {
        isGameStart = false;
        // Play stays disabled while the ragdoll is hidden and a new bike is made, and
        // WaitToRegenerateBike turns it back on about 0.7 seconds later.
        BikeController.instance.characterRagdoll.SetActive(false);
        GameManager.instance.GenrateNewBike();
        SoundManger.instance.EngineSound();
        StartCoroutine(WaitToRegenerateBike());
    }

    IEnumerator WaitToRegenerateBike()
    {
        float i = 0;
        // Uses scaled time, so at 60 frames per second this takes about 42 frames.
        while (i < 0.7f)
        {
            i += Time.deltaTime;

            yield return 0;
        }
        isGameStart = true;
    }
    public void OnReset()
    {
        Application.LoadLevel(0);
    }

    public void OnSettingBack()
    {        
        home.gameObject.SetActive(true);
        setting.gameObject.SetActive(false);        
    }

    public void OnSetting()
    {      
        home.gameObject.SetActive(false);
        setting.gameObject.SetActive(true); 
    }

    public void OnPlay()
    {
        levelPanel.gameObject.SetActive(true);
        isLevelPanelOpen = true;
        playPosition.delay = 0.8f;
        settingsPosition.delay = 0.8f;
        upgradesPosition.delay = 0.8f;
        playPosition.PlayReverse();
        settingsPosition.PlayReverse();
        upgradesPosition.PlayReverse();
        homePanelPosition.Play();
        levelPanelPosition.Play();
    }

    IEnumerator ScreenChange()
    {
        // Cross-fades at half a unit per second, so starting from a home alpha of 1 it takes about
        // two seconds.
        while (homePanel.alpha > 0)
        {
            homePanel.alpha -= Time.deltaTime * 0.5f;
            levelPanel.alpha += Time.deltaTime * 0.5f;
            yield return 0;
        }
    }

    public void OnLeftArrow()
    {
        rightArrow.gameObject.SetActive(true);
        levelScrollView.GetComponent<SpringPanel>().enabled=true;
        // Each press moves the scroll target 1000 units. Starting from 0, the left arrow hides at
        // once because 1000 is above -1. Two right presses reach -2000, which is below -1900, so
        // the right arrow hides.
        SpringPanel.instance.target.x += 1000;
        if (SpringPanel.instance.target.x > -1)
        {
            leftArrow.gameObject.SetActive(false);
        }
    }

    public void OnRightArrow()
    {
        leftArrow.gameObject.SetActive(true);
        levelScrollView.GetComponent<SpringPanel>().enabled = true;
        SpringPanel.instance.target.x -= 1000;
        if (SpringPanel.instance.target.x < -1900)
        {
            rightArrow.gameObject.SetActive(false);
        }
    }

    public void OnPause()
    {
        // A tiny non-zero scale almost stops the game while letting scaled waits such as
        // FalseBooleanValue still finish.
        Time.timeScale = 0.000001f;
        pausePanel.gameObject.SetActive(true);
        inGamePlayPanel.gameObject.SetActive(false);
    }

    public void OnContinue()
    {
        Time.timeScale = 1;
        pausePanel.gameObject.SetActive(false);
        inGamePlayPanel.gameObject.SetActive(true);
    }

    public void OnReplay()
    {
        BikeController.score = 0;
        BikeController.coinsCollected = 0;
        ResetStars();
        Time.timeScale = 1;
        StartCoroutine(FadeInOut());
    }

    IEnumerator FadeInOut()
    {
        // The steps run in order: fade to opaque, wait for the reload, fade back, wait 0.5
        // seconds, then restart play and the engine sound.
        while (fadepanel.alpha != 1)
        {
            fadepanel.alpha += Time.deltaTime;
            yield return 0;
        }
        AsyncOperation async = Application.LoadLevelAsync(currentLevelName);
        yield return async;
        while (fadepanel.alpha != 0)
        {
            fadepanel.alpha -= Time.deltaTime;
            yield return 0;
        }
        yield return new WaitForSeconds(0.5f);
        isGameStart = true;
        SoundManger.instance.EngineSound();
       
        if (Application.internetReachability != NetworkReachability.NotReachable && Application.platform != RuntimePlatform.OSXEditor)
        {
            LevelCompleteCheck = false;
        }
    }

    public void OnMenu()
    {        
        Time.timeScale = 1;        
        ResetStars();
        Application.LoadLevel("UI");
        
    }

    public void OnGameComplete()
    {
        count++;
        // Each completion bumps count. The online block runs once per level load, because
        // LevelCompleteCheck stays true until a load clears it.
        if (Application.internetReachability != NetworkReachability.NotReachable && Application.platform != RuntimePlatform.OSXEditor && LevelCompleteCheck == false)
        {
            LevelCompleteCheck = true;
            if (count==5)
            {
                count = 0;
            }
            
         }
      
        isGameStart = false;
      
        // Level 30 hides the next-level button.
        if( currentLevel==30)
        {
            NextlevelButton.SetActive(false);
        }
        
        StartCoroutine("ScoreCounting");
    }

    void ResetStars()
    {
        // Star scales and panel alpha are reset only while the level-complete panel is active.
        // This needs at least three entries in LevelComplete.instance.stars.
        if( levelCompletePanel.gameObject.activeSelf)
        {
                for (int i = 0; i < 3; i++)
                {
                    LevelComplete.instance.stars[i].transform.GetChild(0).localScale = Vector3.zero;
                }
                levelCompletePanel.alpha = 0;
           
        }
    }

    IEnumerator ScoreCounting()
    {
       int stars = 0;
        int counter = 0;
        while (counter != BikeController.score)
        {
            // Counts up 20 per frame and clamps to the score, so a score of 1050 takes 53 frames.
            // With minScore 800, the stars need more than 800, 1300 and 1800, so 1050 earns one
            // star. A score of 0 skips the loop and gives 0 stars.
            counter += 20;
            if (counter > BikeController.score)
            {                
               counter=BikeController.score;
            }
            // minScore is indexed by currentLevel-1, so currentLevel must run from 1 to
            // minScore.Length.
            // Each star sounds once, on the frame the count first passes its threshold.
            if (counter > minScore[currentLevel - 1] && stars < 1)
            {
                SoundManger.instance.StarSound();
                stars = 1;
                
            }
            if (counter > minScore[currentLevel - 1] + 500 && stars < 2)
            {
                SoundManger.instance.StarSound();
                stars = 2;               
            }
            if (counter > minScore[currentLevel - 1] + 1000 && stars < 3)
            {
                SoundManger.instance.StarSound();
                stars = 3;                
            }
            yield return 0;
        }

        // Win shows the result and saves PlayerPrefs progress, and DataManager then returns the
        // new reached level.
        ConnectgamePlay.Instance.m_UIgameplay.Win(stars);
        reachedLevelNumber = DataManager.OnLevelComplete(reachedLevelNumber, currentLevelName, stars);
    }

    public void OnGameOver()
    {
        inGamePlayPanel.gameObject.SetActive(false);
        gameOverPanel.gameObject.SetActive(true);
    }

    public void OnSoundOnOff()
    {
        // Only buttons named exactly "ON" or "OFF" change the stored setting.
        if (UIButton.current.name.Equals("ON"))
        {
            PlayerPrefs.SetString("SOUND", "ON");
        }
        if (UIButton.current.name.Equals("OFF"))
        {
            PlayerPrefs.SetString("SOUND", "OFF");
        }
    }

    public void OnLeftArrowBike()
    {
        // Every bike slides 1000 units, and further presses are ignored until a slide finishes.
        if (isLeftOrRight)
        {
            bikeCounter--;
            isLeftOrRight = false;
            foreach (Transform bike in Bikes)
            {
                StartCoroutine(moveBike(bike, bike.localPosition-new Vector3(1000,0,0)));
            }
        }
    }

    public void OnRightArrowBike()
    {
        if (isLeftOrRight)
        {
            bikeCounter++;
            isLeftOrRight = false;
            foreach (Transform bike in Bikes)
            {
                StartCoroutine(moveBike(bike, bike.localPosition+new Vector3(1000,0,0)));
            }
        }
    }

    public void OnSelectBike()
    {
        homePanel.gameObject.SetActive(true);
        mainPanel.gameObject.SetActive(true);
        bikeSelectionPanel.gameObject.SetActive(false);
    }
    IEnumerator moveBike(Transform bike, Vector3 newPos)
    {
        float i = 0;
        while (i < 1f)
        {
            i += Time.deltaTime;
            // t grows each frame from the current position, so the bike lands on newPos on the
            // frame t reaches 1, which then releases the lock.
            bike.localPosition = Vector3.Lerp(bike.localPosition, newPos, i);
            yield return 0;
        }
        isLeftOrRight = true;
    }

   

}
