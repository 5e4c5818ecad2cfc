using System;

namespace WWWPlayer
{
    /// <summary>
    /// A friend of the player, with the saved state the server keeps for them.
    /// </summary>
    public class Friend : Player
    {
        public T PlayerState<T>() where T : class
        {
            throw new NotImplementedException();
        }
    }
}
