/*
 * Switches a slider fill between a frozen look, with sliderColor and visible snowflakes, and its
 * normal look, with oldSliderColor and snowflakes hidden.
 */
using UnityEngine;
using UnityEngine.UI;
public class TimeManagerUI : MonoBehaviour
{
    public Image fillImage;
    public Color sliderColor;
    public GameObject snowflakes;
    public Color oldSliderColor;

    public void SetFreezeUI()
    {
        fillImage.color = sliderColor;
        snowflakes.SetActive(true);
    }

    public void SetNormalUI()
    {
        fillImage.color = oldSliderColor;
        snowflakes.SetActive(false);
    }
}
