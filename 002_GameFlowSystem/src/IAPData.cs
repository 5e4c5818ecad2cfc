using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The IAP config asset: every pack the game sells.
/// </summary>
public class IAPData : ScriptableObject
{
    public List<PackData> IAPDataList = new List<PackData>();
}
