using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's card in the friend lists and the mailbox: picture, names, level, food and gender.
/// </summary>
public class FriendInfoView : MonoBehaviour
{
	public Image displayPic;
	public string CurrentplayerName;
	public new Text name;
	public Text fbName;
	public Text userLevel;
	public Text userFoodCount;
	public Text indexNumber;
	public string GsID;

	public Image genderIcon;
	public Sprite femaleSprite;
	public Sprite maleSprite;

	/// <summary>
	/// Shows the gender icon: 0 female, 1 male; none for 2 (undefined).
	/// </summary>
	public void SetGenderIcon(int gender)
	{
		genderIcon.enabled = gender == 0 || gender == 1;
		genderIcon.sprite = gender == 1 ? maleSprite : femaleSprite;
	}
}
