/*
 * Serializable starting-monster settings, given a fresh id and the current time by MonsterFactory.
 */
using System;

[Serializable]
public class PredefinedMonster
{
    public string typeId;
    public int level;
    public float exp;
    public float hunger;
    public int useCount;
    public string artifactId;
}
