/*
 * An empty behaviour, added to the Coin objects each level builds.
 */
using UnityEngine;

public class CoundCoin : MonoBehaviour
{
}
