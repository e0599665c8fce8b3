// Stand-in for the CNJoystick on-screen joystick asset: only what src/ and the example use. The
// host holds the stick in a direction, and the joystick reports it every frame while held.
using UnityEngine;

public delegate void JoystickMoveEventHandler(Vector3 dragVector);

public class CNJoystick : MonoBehaviour
{
    public event JoystickMoveEventHandler JoystickMovedEvent;

    /// <summary>Where the host holds the stick; zero when it is released.</summary>
    public Vector3 HeldDirection;

    void Update()
    {
        float length = HeldDirection.magnitude;
        if (length > 0 && JoystickMovedEvent != null)
            JoystickMovedEvent(length > 1 ? HeldDirection.normalized : HeldDirection);
    }
}
