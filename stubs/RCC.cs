// Stand-in for the vehicle controller asset (RCC): a car controller whose speed is the one the host
// drives it at while it may be controlled, a camera that keeps its car, mobile buttons that keep a mode.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
    float drive;

    /// <summary>Speed in km/h: 0 while the car can't be controlled.</summary>
    public float speed => canControl ? drive : 0;

    /// <summary>The host's drive command.</summary>
    public void Drive(float kph)
    {
        if (canControl) drive = kph;
    }
}

public class RCC_Camera : MonoBehaviour
{
    public GameObject playerCar;
    public void SetPlayerCar(GameObject car) => playerCar = car;
}

public class RCC_MobileButtons : MonoBehaviour
{
    public int controllerMode;
    public void ChangeController(int mode) => controllerMode = mode;
}
