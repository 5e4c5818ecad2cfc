using System;
using UnityEngine;

/// <summary>
/// The clubhouse building on the course map.
/// </summary>
public class MapClubHouseController : MonoBehaviour
{
    public void EnableClubhouse(bool enable)
    {
        throw new NotImplementedException();
    }
}
