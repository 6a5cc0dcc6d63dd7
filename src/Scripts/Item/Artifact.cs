/*
 * An item type carrying flat and percentage values for HP, attack and defence.
 */
using UnityEngine;

public class Artifact : ItemType
{
    public float hpValue;
    public float atkValue;
    public float defValue;

    public float hpPercent;
    public float atkPercent;
    public float defPercent;
}
