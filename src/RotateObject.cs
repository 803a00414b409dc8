/*
 * Lets the player turn rotateObject by dragging. A touch that begins or a mouse press starts a
 * drag, and each frame the pointer movement since the last frame becomes a world-space rotation,
 * with vertical movement about x and horizontal movement about y.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    public Transform rotateObject;

    private bool isDown;
    private Vector3 mousePos;
    private Vector3 offset;

    private void Update()
    {
        if (gameObject.activeSelf)
        {
            if (GameManager.instance.isMobileControl)
            {
                if (Input.touchCount > 0)
                {
                    Touch[] touch = Input.touches;
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        if (touch[i].phase == TouchPhase.Began)
                        {
                            isDown = true;
                            mousePos = touch[i].position;
                        }
                        else if (touch[i].phase == TouchPhase.Ended)
                        {
                            isDown = false;
                        }
                    }
                }
                if (isDown)
                {
                    // On mobile the drag starts from the touch position, but movement is then read
                    // from Input.mousePosition.
                    offset = mousePos - Input.mousePosition;
                    // Moving the pointer 10 px right and 5 up gives an offset of (-10, -5), so the
                    // object turns by (5, -10, 0) degrees.
                    rotateObject.Rotate(new Vector3(-offset.y, offset.x, 0), Space.World);
                    mousePos = Input.mousePosition;
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    isDown = true;
                    mousePos = Input.mousePosition;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    isDown = false;
                }
                if (isDown)
                {
                    offset = mousePos - Input.mousePosition;
                    rotateObject.Rotate(new Vector3(-offset.y, offset.x, 0), Space.World);
                    mousePos = Input.mousePosition;
                }
            }
        }
    }

    /// <summary>
    /// Ends any drag so the next frame does not rotate, and puts the object back at a fixed local
    /// angle.
    /// </summary>
    public void Reset()
    {
        offset = Vector3.zero;
        isDown = false;
        Vector3 angle = new Vector3(40, 60, 0);
        rotateObject.localRotation = Quaternion.Euler(angle);
    }
}
