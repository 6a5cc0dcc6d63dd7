using System;

/// <summary>
/// Finds bad words in a name.
/// </summary>
public class ProfanityFilter
{
	private static readonly string[] badWords =
	{
		"fuck", "shit", "bitch", "cunt", "dick", "pussy", "asshole", "bastard", "whore", "slut", "nigger", "fag"
	};

	public bool containsBadWord(string text)
	{
		string lower = text.ToLowerInvariant();
		return Array.Exists(badWords, word => lower.Contains(word));
	}
}
