using WWWPlayer;

namespace WWWTypes
{
    /// <summary>
    /// Fetches the player's friends, each with the saved profile section named in the request.
    /// </summary>
    public class GetFriendsRequest : BaseRequest<GetFriendsRequest>
    {
        public ProfileName Profile;
        public FriendResultList RequestFriendsList = new FriendResultList();

        public void SetupRequest(ProfileName profile)
        {
            Profile = profile;
        }
    }
}
