/*
 * Asset describing one kind of item; its name field hides the inherited Object name.
 */
using UnityEngine;

public class ItemType : ScriptableObject {
	public string id;
	public ItemCategory category;
	public new string name;
	public string description;
	public Rarity rarity;
	public string path;
	public int sellValue;
}
