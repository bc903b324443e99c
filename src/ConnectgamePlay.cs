/*
 * Registers itself on Awake, giving others the HUD it holds.
 */
using UnityEngine;

public class ConnectgamePlay : MonoBehaviour
{
    public static ConnectgamePlay Instance;
    public UIGamePlay m_UIgameplay;

    void Awake()
    {
        Instance = this;
    }
}
