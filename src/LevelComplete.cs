using UnityEngine;

public class LevelComplete : MonoBehaviour
{
    public static LevelComplete instance;
    // Each star's first child is the part that UIManager.ResetStars scales to nothing.
    public GameObject[] stars;

    void Awake()
    {
        instance = this;
    }
}
