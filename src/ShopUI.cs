/*
 * Drives a shop screen that browses either cars or garages with one shared index, showing one
 * model and its name, level, cost, stars and buy/equip buttons. SetCar switches mode and resets
 * the index to the owned item, the next/previous methods step the index, and SetConsumable
 * rebuilds the view from GameManager data each time. BuyUgrade spends cards, raises a car's level
 * or the garage number, saves, and redraws. A car level in playerData.cars is 0 when the car is
 * not owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : MonoBehaviour
{
	public Consumable[] consCars;
	public GameObject[] cars;

	public Consumable[] consGarages;
	public GameObject[] garages;

	public Text cardsAmount;

	public Text objName;
	public Text objLevel;
	public Slider objLevelSlider;
	public Text objCost;
	public Image locked;
	public GameObject buyButton,equipButton;
	public GameObject[] stars;

	public Animator newLevelPanel;
	public Animator achievmentPanel;
	public GameObject hiddenCar;

	public AudioSource upgradeSource;
	public AudioClip upgrSound;

	public Image garageBtn, carBtn;
	public Color highlightColor;
	private Color normalColor;
	
	/// <summary>
	/// Position in consCars/cars when car is true, otherwise in consGarages/garages. It must be
	/// valid in both arrays of the active pair.
	/// </summary>
	private int index;
	/// <summary>
	/// Set by SetConsumable and spent by BuyUgrade, so a purchase charges the cost last displayed.
	/// </summary>
	private float currentCost;

	private bool car = true;

	private Button buyButtonComponent;

  
	private static readonly string newLevelTrigger = "Popup";

	private void Awake()
    {
		buyButtonComponent = buyButton.GetComponent<Button>();
		// The garage button's starting color serves as the unhighlighted color for both tab
		// buttons.
		normalColor = garageBtn.color;
    }

    private void OnEnable ()
    {
		// Each opening starts on the cars tab at the equipped car.
		car = true;
		cardsAmount.text = GameManager.singleton.cardsAmount.ToString();
		index = GameManager.singleton.playerData.currentCar;
		SetConsumable(index);
		locked.enabled = false;
		CheckForAchievmentCar();
	}

	public void SetNextConsumable()
	{
		if(car)
        {
			if (index < consCars.Length - 1)
			{
				index++;
				SetConsumable(index);
			}
		}
        else
        {
			if (index < consGarages.Length - 1)
			{
				index++;
				SetConsumable(index);
			}
		}

	}

	public void SetPreviousConsumable()
	{
		if(car)
        {
			if (index >= 1)
			{
				index--;
				SetConsumable(index);
			}
		}
        else
        {
			// Garages can't be browsed below the owned one. For example, with currentGarage 2 the
			// index stops at 2.
			if (index >= GameManager.singleton.playerData.currentGarage + 1)
			{
				index--;
				SetConsumable(index);
			}
		}
	}

	void SetConsumable(int i)
	{
		// Buttons and the hidden model are switched off on every redraw, and the branches below
		// turn on only what applies.
		buyButton.SetActive(false);
		equipButton.SetActive(false);
		hiddenCar.SetActive(false);
		buyButtonComponent.interactable = true;
		if(car)
        {
			garageBtn.color = normalColor;
			carBtn.color = highlightColor;

			objLevelSlider.gameObject.SetActive(true);
			objLevel.gameObject.SetActive(true);

			// Only neighbours are hidden because navigation moves one step. Larger jumps rely on
			// ReturnCurrentItems having cleared the other models first.
			if(i < cars.Length - 1)
            {
				cars[i+1].SetActive(false);
				
			}
			if (i >= 1)
			{
				cars[i-1].SetActive(false);
			}
			cars[i].SetActive(true);		
			
			objName.text = consCars[i].objName;

			// Level 0 means not owned, so the view shows the locked state and the consumable's buy
			// price.
			if (GameManager.singleton.playerData.cars[i] == 0)
			{
				locked.enabled = true;
			
				if (i == 15)
				{
					hiddenCar.SetActive(true);
					cars[i].SetActive(false);
				}

				currentCost = consCars[i].cost;
				if(currentCost > GameManager.singleton.cardsAmount)
				{
					buyButtonComponent.interactable = false;
					buyButton.GetComponent<PurchaseButtonUI>().SetBuyItem();
				}
				else
                {
					buyButton.GetComponent<PurchaseButtonUI>().SetBuyItem();
				}

				// A negative cost marks a car that can't be bought with cards. The value goes to
				// the message, and the button stays disabled.
				if (currentCost < 0)
				{
					buyButtonComponent.interactable = false;
				    buyButton.GetComponent<PurchaseButtonUI>().SetAchievmentCarMsg((int)currentCost);
				    buyButton.SetActive(true);
				    equipButton.SetActive(false);
				    DrawStars(0);
					return;
				}

				buyButton.SetActive(true);
				equipButton.SetActive(false);
				DrawStars(0);
			}else
            {
				locked.enabled = false;

				buyButton.GetComponent<PurchaseButtonUI>().SetUpgItem();

				if (i != GameManager.singleton.playerData.currentCar)
				{
					equipButton.SetActive(true);
				}

				// The upgrade price depends on the current level: 1 costs 50, 2 costs 100, and 3
				// or 4 costs 200. The stars shown equal the level minus one. At level 4 the buy
				// button is hidden.
				if (GameManager.singleton.playerData.cars[i] <= 4)
				{
					if (GameManager.singleton.playerData.cars[i] < 2)
					{
						currentCost = 50;
						if (GameManager.singleton.playerData.cars[i] > 1)
						{
							DrawStars(1);
						}
						else
						{
							DrawStars(0);
						}

					}else if(GameManager.singleton.playerData.cars[i] < 3)
                    {
						currentCost = 100;
						if (GameManager.singleton.playerData.cars[i] > 2)
						{
							DrawStars(2);
						}
						else
						{
							DrawStars(1);
						}

					}
					else
					{
						currentCost = 200;
						if (GameManager.singleton.playerData.cars[i] > 3)
						{
							DrawStars(3);
						}
						else
						{
							DrawStars(2);
						}

					}

					

					if (currentCost > GameManager.singleton.cardsAmount) 
					{
						buyButtonComponent.interactable = false;
					}

					// The garage caps upgrades. A level above currentGarage + 1 blocks buying; for
					// example, level 2 with currentGarage 0 shows the error. The early return
					// leaves objCost's text unchanged.
					if (GameManager.singleton.playerData.cars[i] >= 1 && GameManager.singleton.playerData.cars[i] < 4 && GameManager.singleton.playerData.cars[i] > GameManager.singleton.playerData.currentGarage + 1)
					{
						objLevel.text = GameManager.singleton.playerData.cars[i].ToString();
						objLevelSlider.value = GameManager.singleton.playerData.cars[i];
						buyButton.GetComponent<PurchaseButtonUI>().SetErrorMessage();
						buyButtonComponent.interactable = false;
						buyButton.SetActive(true);
						return;
					}

					if (GameManager.singleton.playerData.cars[i] == 4)
					{
						buyButton.SetActive(false);
					}
					else
					{
						buyButton.SetActive(true);
					}
				}
			}

			objLevel.text = GameManager.singleton.playerData.cars[i].ToString();
			objCost.text = currentCost.ToString();
			objLevelSlider.value = GameManager.singleton.playerData.cars[i];

		}
        else
        {
			garageBtn.color = highlightColor;
			carBtn.color = normalColor;

			objLevelSlider.gameObject.SetActive(false);
			objLevel.gameObject.SetActive(false);

			buyButton.GetComponent<PurchaseButtonUI>().SetBuyItem();

			if (i < garages.Length - 1)
			{
				garages[i + 1].SetActive(false);

			}
			if (i >= 1)
			{
				garages[i - 1].SetActive(false);
			}
			garages[i].SetActive(true);
			// The garage at index i shows i + 1 stars.
			DrawStars(i+1);

			objName.text = consGarages[i].objName;

			currentCost = consGarages[i].cost;
			// Only garages beyond the owned one are locked and offered for purchase. Anything past
			// currentGarage + 1 is disabled further below.
			if (i > GameManager.singleton.playerData.currentGarage)
			{
				if (currentCost > GameManager.singleton.cardsAmount)
				{
					buyButtonComponent.interactable = false;
				}
				locked.enabled = true;
				buyButton.SetActive(true);
				equipButton.SetActive(false);

			}else
            {
				locked.enabled = false;
            }		

			objLevel.text = consGarages[i].id.ToString();
			// The slider value is the garage id times ten.
			objLevelSlider.value = consGarages[i].id*10;
			objCost.text = consGarages[i].cost.ToString();

			if(i > GameManager.singleton.playerData.currentGarage + 1)
            {
				buyButton.GetComponent<PurchaseButtonUI>().SetErrorMessage();
				buyButtonComponent.interactable = false;
            }
		}

	}

	public void SetCar(bool _car)
    {
		car = _car;

		if(car)
        {
			// Resets every model to the equipped car and garage before the index jumps, since
			// SetConsumable hides only neighbours.
			ReturnCurrentItems();
			index = GameManager.singleton.playerData.currentCar;
			SetConsumable(index);
		}else
        {
			ReturnCurrentItems();
			index = GameManager.singleton.playerData.currentGarage;
			SetConsumable(index);
		}
    }

	public void ReturnCurrentItems()
    {
		for (int i = 0; i < cars.Length; i++)
        {
			cars[i].SetActive(false);
		}

		for(int i = 0; i < garages.Length; i++)
        {
			garages[i].SetActive(false);
		}

		cars[GameManager.singleton.playerData.currentCar].SetActive(true);
		garages[GameManager.singleton.playerData.currentGarage].SetActive(true);
	}

    public void SetCurrentItem()
    {
		GameManager.singleton.playerData.currentCar = index;
		RefreshItem();
		GameManager.singleton.SavePlayerData();

	}

	public void RefreshItem()
    {
		SetConsumable(index);
	}

	public void BuyUgrade()
	{
		if(car)
        {
			// Counted before this purchase raises a level, so the current buy isn't included.
			int number = NumberOfPurchasedCars();
			if(number >= 1 && number < 5)
			{
				GPManager.singleton.UnlockAchievment("ACHIEVEMENT_ID_1");
			}

			if (number >= 5 && number < 15)
			{
				GPManager.singleton.UnlockAchievment("ACHIEVEMENT_ID_2");
			}

			if (number >= 15)
			{
				GPManager.singleton.UnlockAchievment("ACHIEVEMENT_ID_3");
			}

			GameManager.singleton.playerData.cars[index]++;
			GameManager.singleton.SavePlayerData();
		}else
        {
			GameManager.singleton.playerData.currentGarage++;
			GameManager.singleton.SavePlayerData();
		}
		
		// Deducted after the level or garage change has been saved, using the cost shown when the
		// button was pressed.
		GameManager.singleton.cardsAmount -= (int)currentCost;
		GameManager.singleton.RefreshPlayerStats();
		GameManager.singleton.SavePlayerStats();
		
		cardsAmount.text = GameManager.singleton.cardsAmount.ToString();
		RefreshItem();

		newLevelPanel.SetTrigger(newLevelTrigger);
		upgradeSource.PlayOneShot(upgrSound);

		if(GameManager.singleton.playerData.currentGarage >= 2)
        {
			GPManager.singleton.UnlockAchievment("ACHIEVEMENT_ID_6");
		}
	}

	void CheckForAchievmentCar()
    {
		// Car 14 has its cost stored as a negative number. It is granted once maxDistance reaches
		// that number's size; for example, cost -500 unlocks at a distance of 500 or more.
		if (-(consCars[14].cost) <= GameManager.singleton.playerStats.maxDistance && GameManager.singleton.playerData.cars[14] == 0)
		{
			GetAchievmentCar();
		}
	}

	void GetAchievmentCar()
    {
		GameManager.singleton.playerData.cars[14]++;
		GameManager.singleton.SavePlayerData();

		achievmentPanel.SetTrigger(newLevelTrigger);
		upgradeSource.PlayOneShot(upgrSound);
	}

	void DrawStars(int index)
    {
		// Takes a star count and turns on stars[0] through stars[count - 1]. A count of 0 hides
		// every star, and counts above stars.Length show them all.
		index--;

		for(int i = 0; i < stars.Length; i++)
        {
			if (i <= index)
			{
				stars[i].SetActive(true);
			}else
            {
				stars[i].SetActive(false);
			}
        }
    }

	int NumberOfPurchasedCars()
	{
		int count = 0;
		// The loop starts at 1, so car 0 is never counted.
		for (int i = 1; i < cars.Length; i++)
		{
			if (GameManager.singleton.playerData.cars[i] > 0)
			{
				count++;
			}
		}

		return count;
	}
}
