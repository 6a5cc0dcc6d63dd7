/*
 * Turns a 0-to-1 value into a needle angle on a dial and briefly swaps to a hit graphic when the
 * value reaches 1.
 */
using UnityEngine;

public class AttackTimer : MonoBehaviour
{
    public GameObject goNormal;
    public GameObject goHit;
    public Transform trnNeedle;

    private float minAngle = 65;
    private float maxAngle = -65;

    void Start()
    {
        ShowNormal();
        trnNeedle.localEulerAngles = new Vector3(0, 0, minAngle);
    }

    public void SetValue(float value)
    {

        // Values outside 0..1 are ignored, and the needle stays where it was.
        if (value >= 0 && value <= 1)
        {
            float range = maxAngle - minAngle;
            // The range is -130, so 0 gives 65 degrees, 0.5 gives 0 and 1 gives -65.
            float angle = minAngle + value * range;

            trnNeedle.localEulerAngles = new Vector3(0, 0, angle);

            if (value >= 1)
            {
                PlayHit();
            }
        }
    }

    private void PlayHit()
    {
        ShowHit();
        // Cancelling first means a repeated hit restarts the 0.2s hit display instead of an
        // earlier timer cutting it short.
        CancelInvoke("ShowNormal");
        Invoke("ShowNormal", 0.2f);
    }

    private void ShowNormal()
    {
        goNormal.SetActive(true);
        goHit.SetActive(false);
    }

    private void ShowHit()
    {
        goNormal.SetActive(false);
        goHit.SetActive(true);
    }
}
