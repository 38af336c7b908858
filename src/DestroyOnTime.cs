/*
 * Destroys its GameObject time seconds after it is enabled, through a method named Deactivate.
 */
using UnityEngine;

public class DestroyOnTime : MonoBehaviour
{
    private static readonly string methodName = "Deactivate";
    public float time = 2;

    void OnEnable()
    {
        Invoke(methodName, time);
    }

    private void Deactivate()
    {
        Destroy(gameObject);
    }
}
