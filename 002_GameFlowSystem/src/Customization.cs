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

    public Renderer Shirt;

    public Material PlayerShirt;

    public Material OpponentShirt;

    /// <summary>
    /// Dresses the golfer in the opponent's shirt, as a versus replay shows the other player, or
    /// back in the player's.
    /// </summary>
    public void SetOpponentShirt(bool opponent)
    {
        Shirt.sharedMaterial = opponent ? OpponentShirt : PlayerShirt;
    }
}
