// Stand-in for NGUI, which can't be had here: the widgets and tweens of the game's menus, with only the
// members that they call. Tweens and springs move their object at once.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    float amount = 1;

    public float alpha
    {
        get => amount;
        set => amount = Math.Clamp(value, 0f, 1f);
    }
}

public class UILabel : MonoBehaviour
{
}

public class UISprite : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
}

public class UIButton : MonoBehaviour
{
    /// <summary>The button being clicked.</summary>
    public static UIButton current;
}

public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float delay;

    public void Play() => transform.localPosition = to;
    public void PlayReverse() => transform.localPosition = from;
}

public class SpringPanel : MonoBehaviour
{
    public static SpringPanel instance;
    public Vector3 target;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        transform.localPosition = target;
    }
}
