/*
 * Slides a bonus object toward negative local z at a constant rate every physics step; Spawn must
 * run first, since it caches the transform, snaps it to the parent's position and works out the
 * per-step distance.
 */
using UnityEngine;

public class BonusObj : MonoBehaviour
{
    Transform thisTransform;
    float delta;
    Vector3 localPos;

    void FixedUpdate()
    {
        localPos = thisTransform.localPosition;
        localPos.z -= delta;
        thisTransform.localPosition = localPos;
    }

    public void Spawn(float _speed)
    {
        if(thisTransform == null)
        {
            thisTransform = transform;
        }
        thisTransform.position = thisTransform.parent.position;
        delta = _speed * Time.fixedDeltaTime;
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
