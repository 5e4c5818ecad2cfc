using UnityEngine;

/// <summary>
/// A decoration placed on the course map.
/// </summary>
public class MapPropController : MonoBehaviour
{
}
