/*
 * Scrolls a pair of road tiles toward negative local z every physics step. Once the second tile
 * drops below firstPos, it hides the first tile and pulls in the next one from a shuffled cycle of
 * ten tile indices. The speed setters recompute the per-step distance, and doubled speed also
 * shifts where new tiles are placed.
 */
using UnityEngine;

public class EnvironmentManager : MonoBehaviour
{
    public static EnvironmentManager singleton;
    public Transform[] movObjects;
    public Vector3 firstPos, secondPos;
    public AudioSource envSource;
    /// <summary>
    /// Cycle of tile indices in which neighbours always differ, including across the wrap from the
    /// last entry to the first.
    /// </summary>
    private int[] tilesNumbers = new int[10];
    private float delta, startSpeed, doubledSpeed;
    private Vector3 localPos;
    private Vector3 deltaSecondPos;
    private int tileCount, index;
    private Transform first, second;
    private float speed = 7.0f;

    void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        tileCount = movObjects.Length;
        // With the default 0.02 s fixed step and speed 7, tiles move 0.14 units per step.
        delta = Time.fixedDeltaTime * speed;
        startSpeed = speed;
        doubledSpeed = speed * 2.0f;
        Initialization();
        envSource = GetComponent<AudioSource>();
    }

    void FixedUpdate ()
    {
        // Both tiles move together while the second is at or beyond firstPos on z; the swap step
        // moves nothing.
        if (second.localPosition.z >= firstPos.z)
        {
            localPos = first.localPosition;
            localPos.z -= delta;
            first.localPosition = localPos;

            localPos = second.localPosition;
            localPos.z -= delta;
            second.localPosition = localPos;
        }
        else
        {
            first.gameObject.SetActive(false);
            first = second;
            second = movObjects[tilesNumbers[index]];
            // Placed at secondPos, shifted by −0.15 on z while doubled speed is set.
            second.localPosition = secondPos + deltaSecondPos;
            movObjects[tilesNumbers[index]].gameObject.SetActive(true);
            index++;
            if (index >= tilesNumbers.Length)
            {
                index = 0;
            }
        }
    }

    void Initialization()
    {
        for (int a = 0; a < tilesNumbers.Length; a++)
        {
            index = Random.Range(0, tileCount);
            if (a != 0)
            {
                // Redraws until the entry differs from the previous one, which needs at least two
                // tiles.
                while (index == tilesNumbers[a - 1])
                {
                    index = Random.Range(0, tileCount);
                }
            }
            if(a == tilesNumbers.Length - 1)
            {
                // The last entry must also differ from entry 0 so no tile repeats across the wrap;
                // when those two neighbours differ, this needs at least three tiles.
                while (index == tilesNumbers[a - 1] || index == tilesNumbers[0])
                {
                    index = Random.Range(0, tileCount);
                }
            }
            tilesNumbers[a] = index;
        }
        index = tilesNumbers[0];
        movObjects[index].gameObject.SetActive(true);
        first = movObjects[index];
        first.localPosition = firstPos;
        index = tilesNumbers[1];
        movObjects[index].gameObject.SetActive(true);
        second = movObjects[index];
        second.localPosition = secondPos;
        // Entries 0 and 1 are already on screen, so the first recycle draws entry 2.
        index = 2;
    }

    public float GetWorldSpeed()
    {
        return speed;
    }

    public void SetWorldSpeed(float amount)
    {
        // Unlike the preset setters, this leaves the new-tile offset unchanged.
        speed = amount;
        delta = Time.fixedDeltaTime * speed;
    }

    public void SetStartSpeed()
    {
        speed = startSpeed;
        delta = Time.fixedDeltaTime * speed;
        deltaSecondPos.z = 0.0f;
    }

    public void SetDoubledSpeed()
    {
        speed = doubledSpeed;
        delta = Time.fixedDeltaTime * speed;
        deltaSecondPos.z = -0.15f;
    }

    public void PlayDeadSound()
    {
        envSource.Play();
    }
}
