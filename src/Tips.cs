/*
 * Shows a different tip each time the object is enabled, cycling through tips in order and
 * wrapping to the first after the last.
 */
using UnityEngine;

public class Tips : MonoBehaviour
{
    public string[] tips;
    Outputtext text;
    int index;

    void Awake()
    {
        text = GetComponent<Outputtext>();
    }

    void OnEnable()
    {
        if (text == null)
        {
            text = GetComponent<Outputtext>();
        }

        // Toggling enabled re-runs any OnEnable logic Outputtext has, now with the new phrase.
        text.enabled = false;
        text.phrase[0] = tips[index];
        text.enabled = true;

        index++;

        if (index >= tips.Length)
        {
            index = 0;
        }
    }
}
