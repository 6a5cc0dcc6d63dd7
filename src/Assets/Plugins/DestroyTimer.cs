/*
 * Destroys this game object once Seconds have passed after Start.
 */
using UnityEngine;

public class DestroyTimer : MonoBehaviour
{
    public float Seconds;

    void Start()
    {
        Destroy(gameObject, Seconds);
    } 
}
