using UnityEngine;

/// <summary>
/// Store item data. cost is a display price and cardsAmount is what a purchase credits.
/// </summary>
[CreateAssetMenu(fileName = "Consumable", menuName = "Consumable")]
public class Consumable : ScriptableObject {
	public int id;
	public string objName; // Название объекта в магазине
	public int cardCost; // стоимость всех открытых карт
	public Texture2D icon; // иконка объекта
	public int cardsAmount; // сколько карт дается
	public float cost; // стоимость в долларах
}
