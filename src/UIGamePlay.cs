/*
 * Runs the in-level HUD and its pause, game-over and level-complete panels, and keeps level
 * progress in PlayerPrefs. Awake finds the scene's UIManager, and the scene-loading buttons hand
 * off to it: RePlay, MainPlay, ResetPlay and NextLevel. Other code pushes coin and score text in
 * through UpdateCoin and UpdateScore. Win stores progress: LevelPass moves up when the current
 * level reaches it, and the best star count for each level is kept under "Star" plus the level
 * number. NextLevel must write the new LevelCurr before UIManager.OnNextLevel reads it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIGamePlay : MonoBehaviour
{
    [SerializeField] Text m_txtTotalCoin;
    [SerializeField] Text m_txtLevel;
    [SerializeField] Text m_txtScore;
    [SerializeField] GameObject m_PanelPause;
    [SerializeField] GameObject m_panelGameover;
    [SerializeField] GameObject m_panelLevelcpmpalte;
    [SerializeField] GameObject m_star1;
    [SerializeField] GameObject m_star2;
    [SerializeField] GameObject m_star3;

    [SerializeField]
    UIManager m_manager;

    CoundCoin[] totalCoins;
    void Awake()
    {
        totalCoins = FindObjectsOfType<CoundCoin>();
        // This replaces the serialized reference with the UIManager found in the scene, so any
        // Inspector value is lost once Awake has run.
        m_manager = FindObjectOfType<UIManager>();
        // GetInt returns 0 for a key that was never set, so a first run shows "Level : 0".
        int _levelCurr = PlayerPrefs.GetInt("LevelCurr");
        m_txtLevel.text = "Level : " + _levelCurr.ToString();
        if (!PlayerPrefs.HasKey("CountPlay"))
        {
            PlayerPrefs.SetInt("CountPlay", 0);
        }

    }
    public void UpdateCoin(int total, int coinCurr)
    {
        // Shows collected over total, so 3 coins of 10 gives "3/10".
        m_txtTotalCoin.text = coinCurr.ToString() + "/" + total.ToString();
    }

    public void UpdateScore(int number)
    {
        m_txtScore.text = "Score : " + number.ToString();
    }
    public void PauseClick()
    {

        m_PanelPause.SetActive(true);
        m_panelGameover.SetActive(false);
        // Setting timeScale to 0 stops scaled time and physics until Resume, RePlay or ResetPlay
        // sets it back to 1.
        Time.timeScale = 0;
    }
    public void Showameover()
    {
        m_PanelPause.SetActive(false);
        m_panelGameover.SetActive(true);
        // The counter is stored in PlayerPrefs, so it keeps counting across sessions. The fourth
        // game over gives 4, which is even, so an interstitial is shown; the fifth gives 5 and
        // none is shown.
        int countplay = PlayerPrefs.GetInt("CountPlay");
        countplay++;
        PlayerPrefs.SetInt("CountPlay", countplay);
        if (countplay % 2 == 0)
        {
            Debug.Log("Hien ads");
            AdmobControl.Instance.showInterstitial();
        }

    }
    public void Resume()
    {
        m_PanelPause.SetActive(false);
        m_panelGameover.SetActive(false);
        Time.timeScale = 1;
    }
    public void RePlay()
    {
        // Time is restored first because the pause panel may have set timeScale to 0 before the
        // bike is repositioned.
        Time.timeScale = 1;
        m_PanelPause.SetActive(false);
        m_panelGameover.SetActive(false);

        m_manager.OnRepos();
    }
    public void MainPlay()
    {
        m_PanelPause.SetActive(false);
        m_panelGameover.SetActive(false);
        SoundManger.instance.engineSound.Stop();
        
            // Time scale is not reset here; UIManager.OnMenu sets it to 1 before loading the menu
            // scene.
            m_manager.OnMenu();
     }
    public void ResetPlay()
    {
        Time.timeScale = 1;
        m_manager.OnReplay();
    }
    public void Win(int number)
    {
        m_panelLevelcpmpalte.SetActive(true);

        AdmobControl.Instance.showInterstitial();

        // The coroutine keeps running after Win returns, so the stars appear over the next few
        // seconds while the progress below is saved at once.
        StartCoroutine(Star(number));
        Debug.Log("OOOOOOOOOO");
        int _levelpass = PlayerPrefs.GetInt("LevelPass");
        int _LevelCurr = PlayerPrefs.GetInt("LevelCurr");
        Debug.Log(" Pass " + _levelpass + " curr " + _LevelCurr);
        // With LevelPass 3 and LevelCurr 3, LevelPass becomes 4. Replaying level 2 afterwards
        // leaves it at 4.
        if (_LevelCurr >= _levelpass)
        {
            _levelpass++;
            PlayerPrefs.SetInt("LevelPass", _levelpass);
        }


        string key = "Star" + _LevelCurr.ToString();
        int _getnumberStar = PlayerPrefs.GetInt(key);
        // Only a better result is stored: a stored 2 with 3 earned becomes 3, and 1 earned leaves
        // 2.
        if (_getnumberStar < number)
        {
            PlayerPrefs.SetInt(key, number);
        }

    }
    /// <summary>
    /// Reveals one star per second. For one star it also hides the other two. Any count outside 1
    /// to 3, including 0, changes nothing.
    /// </summary>
    IEnumerator Star(int numstar)
    {
        if (numstar == 1)
        {
            yield return new WaitForSeconds(1);
            m_star1.SetActive(true);
            m_star2.SetActive(false);
            m_star3.SetActive(false);
        }
        else if (numstar == 2)
        {
            yield return new WaitForSeconds(1);
            m_star1.SetActive(true);
            yield return new WaitForSeconds(1);
            m_star2.SetActive(true);
            m_star3.SetActive(false);

        }
        else if (numstar == 3)
        {
            yield return new WaitForSeconds(1);
            m_star1.SetActive(true);
            yield return new WaitForSeconds(1);
            m_star2.SetActive(true);
            yield return new WaitForSeconds(1);
            m_star3.SetActive(true);

        }
    }
    public void NextLevel()
    {
        int _levelcom = PlayerPrefs.GetInt("LevelCurr");
        _levelcom++;
        // OnNextLevel reads LevelCurr to build the scene name "Level" plus the number, so this
        // write must come first.
        PlayerPrefs.SetInt("LevelCurr", _levelcom);
        m_manager.OnNextLevel();
    }
    public void TipClick(GameObject g)
    {
        g.SetActive(false);
    }
}
