/*
 * A player as the server describes one; Friend extends it.
 */
namespace WWWPlayer
{
    public class Player
    {
        public string Id;
        public string Name;
        public string SubFolder;
        public string AvatarImageUrl;
    }
}
