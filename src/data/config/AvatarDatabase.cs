using System;
using UnityEngine;

/// <summary>
/// The avatars a player can pick.
/// </summary>
public class AvatarDatabase : ScriptableObject
{
	public static AvatarDatabase Instance;

	static AvatarDatabase()
	{
		Instance = Resources.Load<AvatarDatabase>("Data/Config/AvatarDatabase");
	}

	public AvatarData[] list;

	public AvatarData GetAvatarData(string avatarId)
	{
		return Array.Find(list, avatar => avatar.avatarId == avatarId);
	}
}

[Serializable]
public class AvatarData
{
	public string avatarId;

	/// <summary>
	/// The picture's Resources path.
	/// </summary>
	public string imagePath;
}
