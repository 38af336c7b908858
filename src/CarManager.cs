/*
 * Keeps a fixed ring of pooled cars, each placed at one of two spawn points with a sign of +1 or
 * −1 and moved forward in steps. The shared index marks the car that NextIteration respawns next
 * and that AttackPlayer uses; after each respawn every active car takes one step. The initial
 * build and StartNewRound respawn all cars in turn, with an immediate step after each, so earlier
 * cars end up further along. A destroy-bonus coroutine removes cars around the index on a timer,
 * and two round-robin pools play death animations.
 */
using UnityEngine;
using System.Collections;

public class CarManager : MonoBehaviour
{
    public static CarManager singleton;
    /// <summary>
    /// Filled from the world positions of the first two children; slot 0 always pairs with −1 and
    /// slot 1 with +1.
    /// </summary>
    Vector3[] placeHolders = new Vector3[numberOfPlaceHolders];
    public  GameObject[] carPrefabs;
    public int numberOfCars;
    public Car[] fakeCarsOne, fakeCarsTwo;
    Car[] cars;
    int index;
    const int numberOfPlaceHolders = 2;
    Player player;
    int randomSide, i, fakeCarIndexOne, fakeCarIndexTwo, carType;
    /// <summary>
    /// Built once in Awake from cars[0].timeToStep, so at least one car is needed: two steps for
    /// the endless phase of the destroy bonus, four steps between its opening removals.
    /// </summary>
    WaitForSeconds stepTimeUpdate, stepTimeUpdateDouble;
    Coroutine carDestroyBonus;

    void Awake()
    {
        if(singleton == null)
        {
            singleton = this;
        }
        else
        {
            Destroy(gameObject);
        }

        cars = new Car[numberOfCars];

        PlaceHoldersInitializator();
        CarsInitializator();
        stepTimeUpdate = new WaitForSeconds(cars[0].timeToStep * 2.0f);
        stepTimeUpdateDouble = new WaitForSeconds(cars[0].timeToStep * 4.0f);
        player = FindObjectOfType<Player>();
    }

    void PlaceHoldersInitializator()
    {
        index = 0;
        while(index < numberOfPlaceHolders)
        {
             // Requires at least two child objects and uses their world positions, not local ones.
             placeHolders[index] = transform.GetChild(index).position;
             index++;
        }
    }

    void CarsInitializator()
    {
        index = 0;
        while (index < numberOfCars)
        {
            randomSide = Random.Range(0, 2);
            carType = Random.Range(0, carPrefabs.Length);
            cars[index] = Instantiate(carPrefabs[carType]).GetComponent<Car>();
            cars[index].carIndex = index;
            cars[index].carType = carType;
            if(randomSide > 0)
            {
                cars[index].ActivateCar(placeHolders[randomSide], 1);
            }
            else
            {
                cars[index].ActivateCar(placeHolders[randomSide], -1);
            }
            // Steps every car built so far, so with 3 cars, car 0 steps three times, car 1 twice
            // and car 2 once, which spreads them along the road.
            CarsMoveOneStepImmediately();
            index++;
        }
        // Resets the ring pointer so the first NextIteration respawns car 0.
        index = 0;
    }

    public void StartNewRound()
    {
        index = 0;
        while (index < numberOfCars)
        {
            randomSide = Random.Range(0, 2);
            if (randomSide > 0)
            {
                cars[index].ActivateCar(placeHolders[randomSide], 1);
            }
            else
            {
                cars[index].ActivateCar(placeHolders[randomSide], -1);
            }
            cars[index].ResetAnimator();
            CarsMoveOneStepImmediately();
            index++;
        }
        index = 0;
    }

    public void NextIteration()
    {
        randomSide = Random.Range(0, 2);
        if(randomSide > 0)
        {
            cars[index].ActivateCar(placeHolders[1], 1);
        }
        else
        {
            cars[index].ActivateCar(placeHolders[0], -1);
        }
        index++;
        // Wraps the pointer: with 4 cars, index 3 advances to 4 and is reset to 0.
        if (index > numberOfCars - 1)
        {
            index = 0;
        }
        // Steps run as coroutines and only for active cars, including the one just respawned.
        CarsMoveOneStep();
    }

    public void ShowDeadEffect(int _carType, Vector3 _position, int _orientation)
    {
        // Type 0 uses the first pool; any other type uses the second.
        if(_carType == 0)
        {
            fakeCarsOne[fakeCarIndexOne].SetActiveTrue(_position);
            fakeCarsOne[fakeCarIndexOne].ShowDeadAnimation(_orientation);
            fakeCarIndexOne++;
            if(fakeCarIndexOne > fakeCarsOne.Length - 1)
            {
                fakeCarIndexOne = 0;
            }
        }
        else
        {
            fakeCarsTwo[fakeCarIndexTwo].SetActiveTrue(_position);
            fakeCarsTwo[fakeCarIndexTwo].ShowDeadAnimation(_orientation);
            fakeCarIndexTwo++;
            if (fakeCarIndexTwo > fakeCarsTwo.Length - 1)
            {
                fakeCarIndexTwo = 0;
            }
        }
    }

    void CarsMoveOneStep()
    {
        for (i = 0; i < cars.Length; i++)
        {
            if (cars[i].gameObject.activeSelf)
            {
                StartCoroutine(cars[i].Move());
            }
        }
    }

    void CarsMoveOneStepImmediately()
    {
        for (i = 0; i < cars.Length; i++)
        {
            // The null check matters during the initial build, when later slots are not yet
            // instantiated.
            if (cars[i] != null)
            {
                cars[i].MoveImmediately();
            }
        }
    }

    public void AttackPlayer()
    {
        // Acts on the car at the ring pointer, the next one NextIteration would respawn.
        cars[index].Attack();
    }

    public void StartCarDestroyBonus()
    {
        // Stops a running cycle before starting another, so only one destroy cycle runs at a time.
        if(carDestroyBonus != null)
        {
            StopCoroutine(carDestroyBonus);
        }

        carDestroyBonus = StartCoroutine(CarDestroyBonus());
    }

    public void StopCarDestroyBonus()
    {
        if(carDestroyBonus != null)
        {
            StopCoroutine(carDestroyBonus);
        }
    }

    IEnumerator CarDestroyBonus()
    {
        // Targets are fixed from the pointer at start: two ahead, then one ahead, then the
        // starting car.
        int target = index + 2;
        int startIndex = index;

        yield return stepTimeUpdateDouble;

        // Wraps the offset around the ring: with 5 cars and index 4, target 6 becomes (4 + 2) mod 5 = 1.
        if (target > cars.Length - 1)
        {
            target = target % numberOfCars;
        }
        cars[target].ShowDieEffect();
        cars[target].DestroyCar();
        TimeManager.singleton.PlusTimeDouble();

        NextIteration();

        yield return stepTimeUpdateDouble;

        // One ahead can overflow by at most one, so it wraps straight to car 0.
        target = startIndex + 1;

        if (target > cars.Length - 1)
        {
            target = 0;
        }
        cars[target].ShowDieEffect();
        cars[target].DestroyCar();
        TimeManager.singleton.PlusTimeDouble();

        NextIteration();

        yield return stepTimeUpdateDouble;

        cars[startIndex].ShowDieEffect();
        cars[startIndex].DestroyCar();
        TimeManager.singleton.PlusTimeDouble();

        NextIteration();

        // Until StopCarDestroyBonus, removes the car at the current pointer every two steps; only
        // this phase adds to the player's kill count.
        while (true)
        {
            yield return stepTimeUpdate;

            cars[index].ShowDieEffect();
            cars[index].DestroyCar();
            NextIteration();
            TimeManager.singleton.PlusTimeDouble();
            player.PlusCarsKilledNumber();
        }
    }

    public void ShowNitroBonuses()
    {
        for(i = 0; i < cars.Length; i++)
        {
            cars[i].ShowNitroEffect();
        }
    }

    public void HideNitroBonuses()
    {
        for (i = 0; i < cars.Length; i++)
        {
            cars[i].HideNitroEffect();
        }
    }

    public void AnimDeadPlayer(int _orientation)
    {
        player.ShowDeadAnimation(_orientation);
    }
}
