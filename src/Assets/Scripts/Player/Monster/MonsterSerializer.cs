/*
 * Converts a Monster to a single semicolon-separated line of ten fields and parses such a line
 * back into a MonsterData. The field order in Serialize must match the indexes read in
 * Deserialize.
 */
using System;
using System.Globalization;

public static class MonsterSerializer
{
    /// <summary>
    /// "O" is the round-trip date format, so the kind and full precision survive; Deserialize
    /// converts parsed times to UTC.
    /// </summary>
    private const string TIME_FORMAT = "O";

    public static string Serialize(Monster monster)
    {
        // Level, Exp and Hunger come from the throttled getters and may be recomputed here; an
        // unequipped artifact writes an empty field.
        return monster.LastUpdateTime.ToString(TIME_FORMAT) + ";" +
            monster.TypeId + ";" +
            monster.MonsterId + ";" +
            monster.Level + ";" +
            monster.Exp + ";" +
            monster.Hunger + ";" +
            monster.MonsterName + ";" +
            monster.UseCount + ";" +
            (monster.ArtifactEquipped == null ? string.Empty : monster.ArtifactEquipped.id) + ";" +
            monster.CreationTime.ToString(TIME_FORMAT);
    }

    public static MonsterData Deserialize(string data)
    {
        string[] values = data.Split(';');
        DateTime time = DateTime.ParseExact(values[0], TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime();
        string typeId = values[1];
        string instanceId = values[2];
        int level = int.Parse(values[3]);
        // Numbers are written by string concatenation and parsed with the current culture.
        float exp = float.Parse(values[4]);
        float hunger = float.Parse(values[5]);
        string name = values[6];
        int useCount = int.Parse(values[7]);
        string artifactId = values[8];
        DateTime creationTime = DateTime.ParseExact(values[9], TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime();

        return new MonsterData(time, typeId, instanceId, level, exp, hunger, name, useCount, artifactId, creationTime);
    }
}
