// Stand-in for Unity's UI (UnityEngine.UI), which can't be had here: the HUD's texts and the loading bar.
using System;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Slider : MonoBehaviour
    {
        float amount;

        public float value
        {
            get => amount;
            set => amount = Math.Clamp(value, 0f, 1f);
        }
    }
}
