/*
 * A list of friends, each with their saved state, under Result.
 */
using System.Collections.Generic;

namespace WWWPlayer
{
    public class FriendResultList
    {
        public List<Friend> Result = new List<Friend>();
    }
}
