using UnityEngine;

/// <summary>
/// The clubhouse building on the course map: its button leads to the clubhouse while it is enabled.
/// </summary>
public class MapClubHouseController : MonoBehaviour
{
    public UIButtonMessage Button;

    public void EnableClubhouse(bool enable)
    {
        Button.enabled = enable;
    }
}
