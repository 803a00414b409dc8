/*
 * Swings a door about its local Y axis. OpenTheDoor sets a target yaw rotateAngle away,
 * alternating between opening and closing, and FixedUpdate eases toward it until within 0.01
 * degrees, then flips isOpen.
 */
using UnityEngine;

public class UnLockDoorRotate : MonoBehaviour
{
    public bool isCanOpen;

    private bool isOpenning;
    private bool isOpen;
    public float rotateAngle = 90;
    public float speed = 2;
    private float angleTemp;
    private Transform tips;

    private void Start()
    {
        // The first child is a tip object, hidden on the first call to OpenTheDoor.
        tips = transform.GetChild(0);
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step. At 0.02 s and speed 2, each step
        // covers 4% of the remaining angle.
        if (isOpenning)
        {
            Quaternion r = Quaternion.Euler(0, angleTemp, 0);
            // Eases a fixed fraction of the remaining angle each step, so it slows near the end.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, r, Time.deltaTime * speed);
            if (Quaternion.Angle(transform.localRotation, r) < 0.01f)
            {
                isOpenning = false;
                isOpen = !isOpen;
            }
        }
    }

    public void OpenTheDoor()
    {
        // Presses during a swing are ignored. Starting from 0, the target becomes 90, and once the
        // door gets there the next press sets it back to 0.
        if (!isOpenning)
        {
            isOpenning = true;
            if (isOpen)
            {
                angleTemp -= rotateAngle;
            }
            else
            {
                angleTemp += rotateAngle;
            }
            tips.gameObject.SetActive(false);
        }
    }
}
