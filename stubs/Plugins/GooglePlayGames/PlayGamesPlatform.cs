// Stand-in for the Google Play games sign-in service: the player is signed in when the
// GOOGLE_PLAY_PLAYER_ID setting holds an account id; GOOGLE_PLAY_PLAYER_NAME is the account's name.
using System;

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static bool IsAuthenticated
        {
            get { return !string.IsNullOrEmpty(PlayerId); }
        }

        public static string PlayerId
        {
            get { return Environment.GetEnvironmentVariable("GOOGLE_PLAY_PLAYER_ID"); }
        }

        public static string PlayerName
        {
            get { return Environment.GetEnvironmentVariable("GOOGLE_PLAY_PLAYER_NAME") ?? string.Empty; }
        }
    }
}
