using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A friend's monster card: the monster, its level, name and element.
/// </summary>
public class FriendMonsterView : MonoBehaviour
{
	public RectTransform monContainer;
	public Text monsterLevel;
	public Text monsterName;
	public Image monsterElement;
}
