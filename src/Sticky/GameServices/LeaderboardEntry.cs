namespace Sticky.GameServices
{
    /// <summary>
    /// A row of a leaderboard: the player's place, their score (the time left at the level's end) and
    /// who they are.
    /// </summary>
    public class LeaderboardEntry
    {
        [JSON.JsonName("rank")]
        private int rank;
        [JSON.JsonName("score")]
        private float score;
        [JSON.JsonName("user")]
        private UserData.SocialUser user;

        public int Rank
        {
            get { return rank; }
        }

        public float Score
        {
            get { return score; }
        }

        public UserData.SocialUser User
        {
            get { return user; }
        }
    }
}
