using System;
using System.Globalization;

/// <summary>
/// A game version "major.minor.patch", as kept in the CurrentVersion asset and in
/// PlayerPrefs (its ToString() is parsed back by the string constructor).
/// Compared by value; a null version is lower than any other.
/// </summary>
[Serializable]
public class GameVersion
{
	public int major;
	public int minor;
	public int patch;

	public GameVersion()
	{
	}

	public GameVersion(int major, int minor, int patch)
	{
		this.major = major;
		this.minor = minor;
		this.patch = patch;
	}

	/// <summary>
	/// Parses "major.minor.patch". Missing or unreadable parts (an empty string
	/// included) count as 0, so "" is version 0.0.0 and "1.2" is 1.2.0.
	/// </summary>
	public GameVersion(string version)
	{
		if (string.IsNullOrEmpty(version))
		{
			return;
		}

		string[] parts = version.Trim().Split('.');
		major = ParsePart(parts, 0);
		minor = ParsePart(parts, 1);
		patch = ParsePart(parts, 2);
	}

	private static int ParsePart(string[] parts, int index)
	{
		int value = 0;
		if (index < parts.Length)
		{
			int.TryParse(parts[index].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}
		return value;
	}

	private static int Compare(GameVersion a, GameVersion b)
	{
		if (ReferenceEquals(a, b))
		{
			return 0;
		}
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
		{
			return ReferenceEquals(a, null) ? -1 : 1;
		}
		if (a.major != b.major)
		{
			return a.major.CompareTo(b.major);
		}
		if (a.minor != b.minor)
		{
			return a.minor.CompareTo(b.minor);
		}
		return a.patch.CompareTo(b.patch);
	}

	public static bool operator <(GameVersion a, GameVersion b)
	{
		return Compare(a, b) < 0;
	}

	public static bool operator >(GameVersion a, GameVersion b)
	{
		return Compare(a, b) > 0;
	}

	public static bool operator ==(GameVersion a, GameVersion b)
	{
		return Compare(a, b) == 0;
	}

	public static bool operator !=(GameVersion a, GameVersion b)
	{
		return Compare(a, b) != 0;
	}

	public override bool Equals(object obj)
	{
		return Compare(this, obj as GameVersion) == 0;
	}

	public override int GetHashCode()
	{
		int hash = 17;
		hash = hash * 31 + major;
		hash = hash * 31 + minor;
		hash = hash * 31 + patch;
		return hash;
	}

	public override string ToString()
	{
		return major.ToString(CultureInfo.InvariantCulture) + "." +
			minor.ToString(CultureInfo.InvariantCulture) + "." +
			patch.ToString(CultureInfo.InvariantCulture);
	}
}
