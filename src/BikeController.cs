/*
 * Shared score and coin counts, the ridden bike, and its rider.
 */
using UnityEngine;

public class BikeController : MonoBehaviour
{
    public static int score;
    public static int coinsCollected;
    // The bike being ridden.
    public static BikeController instance;

    public GameObject characterRagdoll;
}
