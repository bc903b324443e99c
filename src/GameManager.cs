using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    // One bike per skin, in the order of UISellectMoto's list.
    public BikeController[] bikes;
    public Transform startPoint;

    void Awake()
    {
        instance = this;
        GenrateNewBike();
    }

    /// <summary>
    /// Puts the bike of the skin saved under "SkinMoto" at the start and shows only that one.
    /// </summary>
    public void GenrateNewBike()
    {
        int skin = PlayerPrefs.GetInt("SkinMoto");
        for (int i = 0; i < bikes.Length; i++)
        {
            bikes[i].gameObject.SetActive(i == skin);
        }
        BikeController.instance = bikes[skin];
        bikes[skin].transform.localPosition = startPoint.localPosition;
    }
}
