using System.IO;
using System.Xml.Serialization;

namespace WWWPlayer
{
    /// <summary>
    /// A friend of the player, with the saved state the server keeps for them: State holds the saved
    /// profile section the friends request named, as the game saves it (XML), or nothing.
    /// </summary>
    public class Friend : Player
    {
        public string State;

        public T PlayerState<T>() where T : class
        {
            if (string.IsNullOrEmpty(State))
            {
                return null;
            }
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(State));
        }
    }
}
