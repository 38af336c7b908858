/*
 * Hides its GameObject time seconds after each time it is enabled.
 */
using UnityEngine;

public class DeactivateOnTime : MonoBehaviour
{
    private static readonly string methodName = "Deactivate";
    public float time = 2;

    void OnEnable()
    {
        Invoke(methodName, time);
    }

    private void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
