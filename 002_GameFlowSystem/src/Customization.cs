using System;
using UnityEngine;

/// <summary>
/// The golfer's outfit on the golfer model.
/// </summary>
public class Customization : MonoBehaviour
{
    [Serializable]
    public class GolferParts
    {
        public int HatId;
    }

    public void SetOpponentShirt(bool opponent)
    {
        throw new NotImplementedException();
    }
}
