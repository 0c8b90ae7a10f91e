using UnityEngine.UI;

/// <summary>
/// Setters that skip a missing component.
/// </summary>
public static class GameObjectUtil
{
    public static void SetText(Text txt, string text)
    {
        if (txt != null)
        {
            txt.text = text;
        }
    }

    public static void SetSliderValue(Slider slider, float value)
    {
        if (slider != null)
        {
            slider.value = value;
        }
    }
}
