using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One avatar of the avatar list.
/// </summary>
public class AvatarObject : MonoBehaviour
{
	public string avatarId;
	public Image image;

	public void Init(string avatarId, Sprite sprite)
	{
		this.avatarId = avatarId;
		image.sprite = sprite;
	}
}
