// Stand-in for Google Play Games' platform, for sign-out only: the local player of Social is signed out.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public void SignOut()
        {
            UnityEngine.Social.localUser.authenticated = false;
            System.Console.WriteLine("[google play] signed out");
        }
    }
}
