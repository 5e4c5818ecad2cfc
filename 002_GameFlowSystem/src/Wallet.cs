/*
 * Keeps one balance per currency name in a list. Every read and deposit goes through FindWallet,
 * which adds a zero balance the first time a name is asked for, so no caller ever sees a missing
 * currency.
 */
using System.Collections.Generic;

/// <summary>
/// The player's currencies, one balance each.
/// </summary>
public class Wallet
{
    public class Balance
    {
        public WalletName Name;
        public int Value;
    }

    public List<Balance> Balances = new List<Balance>();

    public Balance FindWallet(WalletName name)
    {
        Balance balance = Balances.Find(x => x.Name == name);
        if (balance == null)
        {
            balance = new Balance();
            balance.Name = name;
            Balances.Add(balance);
        }
        return balance;
    }

    public int GetValue(WalletName name)
    {
        return FindWallet(name).Value;
    }

    public void Deposit(WalletName name, int amount, string reason)
    {
        FindWallet(name).Value += amount;
    }
}
