/*
 * Lets the player cycle through motorbike skins, with one visible at a time, and stores the chosen
 * index under "SkinMoto". Awake seeds the key with 0, and OnEnable shows the stored skin each time
 * the object is enabled. NextMoto and BackMoto wrap around the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISellectMoto : MonoBehaviour
{
    [SerializeField]
    List<GameObject> m_listCar;
    [SerializeField]
    int value = 0;
    void OnEnable()
    {
        if (PlayerPrefs.HasKey("SkinMoto"))
        {
            // For an active object Unity runs Awake before OnEnable, so the key exists here. The
            // stored index must be inside the list.
            value = PlayerPrefs.GetInt("SkinMoto");
            HideAll();
            m_listCar[value].SetActive(true);
        }

    }
    void Awake()
    {
        if (!PlayerPrefs.HasKey("SkinMoto"))
        {
            PlayerPrefs.SetInt("SkinMoto", 0);
        }
    }
    public void NextMoto()
    {

        // Wraps forward: with three skins, index 2 goes to -1 and then to 0.
        if (value == m_listCar.Count -1)
        {
            value = -1;
        }
        HideAll();

        value++;
        m_listCar[value].SetActive(true);
        PlayerPrefs.SetInt("SkinMoto", value);
    }
    public void BackMoto()
    {

        // Wraps back: index 0 goes to Count and then to Count minus 1.
        if (value == 0)
        {
            value = m_listCar.Count;
        }
        HideAll();

        value--;
        m_listCar[value].SetActive(true);
        PlayerPrefs.SetInt("SkinMoto", value);


    }
    void HideAll()
    {
        if (m_listCar.Count > 0)
        {
            for (int i = 0; i < m_listCar.Count; i++)
            {
                m_listCar[i].gameObject.SetActive(false);
            }

        }
    }
}
