/// <summary>
/// An owned stack: a type id, its amount, and the item type looked up from the database at
/// construction.
/// </summary>
public class Item {
	public string typeId;
	public ItemType itemType;

	public int amount;

	public Item(string typeId, int amount) {
		this.typeId = typeId;
		this.amount = amount;

		itemType = ItemDatabase.GetItemType(typeId);
	}
}
