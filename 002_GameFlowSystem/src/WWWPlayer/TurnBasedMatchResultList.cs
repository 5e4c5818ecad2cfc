using System.Collections.Generic;

namespace WWWPlayer
{
    /// <summary>
    /// A list of matches from the server; Content and Result are the same list.
    /// </summary>
    public class TurnBasedMatchResultList
    {
        public List<TurnBasedMatch> Content = new List<TurnBasedMatch>();

        public List<TurnBasedMatch> Result
        {
            get { return Content; }
        }
    }
}
