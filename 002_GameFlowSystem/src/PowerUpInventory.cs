/// <summary>
/// How many of each power-up the player owns.
/// </summary>
public class PowerUpInventory
{
    /// <summary>
    /// One slot per real power-up. None's value equals the array length, so None is never a valid
    /// index.
    /// </summary>
    public int[] Quantities = new int[(int)PowerUpType.None];

    public void Add(PowerUpType powerUpType, int count)
    {
        Quantities[(int)powerUpType] += count;
    }

    public void Remove(PowerUpType powerUpType)
    {
        // Removes one at a time and never goes below zero. Add does not clamp its count.
        if (Quantities[(int)powerUpType] > 0)
        {
            Quantities[(int)powerUpType]--;
        }
    }

    public int GetQuantity(PowerUpType powerUpType)
    {
        return Quantities[(int)powerUpType];
    }

    /// <summary>
    /// The total across all power-up types.
    /// </summary>
    public int GetQuantity()
    {
        int total = 0;
        foreach (int quantity in Quantities)
        {
            total += quantity;
        }
        return total;
    }
}
