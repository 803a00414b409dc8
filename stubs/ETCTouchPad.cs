// Stand-in for the touch-controls asset's touch pad: the host turns the view only while it is activated.
using UnityEngine;

public class ETCTouchPad : MonoBehaviour
{
    public bool activated = true;
}
