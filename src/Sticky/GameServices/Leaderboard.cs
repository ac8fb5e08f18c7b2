using System;
using System.Collections.Generic;

namespace Sticky.GameServices
{
    /// <summary>
    /// One of a level's leaderboards on the game server ("global" or "friends"): the page of entries
    /// last loaded, and whether it is loading or failed to load.
    /// </summary>
    public class Leaderboard
    {
        public enum Status
        {
            Loading,
            Loaded,
            Error
        }

        /// <summary>
        /// A page of entries as the server sends it, best first.
        /// </summary>
        public class Page
        {
            [JSON.JsonName("entries")]
            private LeaderboardEntry[] entries = new LeaderboardEntry[0];

            public int count
            {
                get { return entries.Length; }
            }

            public LeaderboardEntry this[int index]
            {
                get { return entries[index]; }
            }
        }

        private readonly string scope;
        private readonly string level;

        public Status status { get; private set; }

        public Page currentPage { get; private set; }

        public Leaderboard(string scope, string level)
        {
            this.scope = scope;
            this.level = level;
            currentPage = new Page();
        }

        /// <summary>
        /// Asks the server for the first page with the player's session token; the callback runs once
        /// the answer is in. A failed call keeps the page loaded before.
        /// </summary>
        public void Load(string token, Action callback)
        {
            status = Status.Loading;
            var parameters = new Dictionary<string, string>();
            parameters.Add("token", token);
            parameters.Add("level", level);

            Web.Invoke("leaderboard/" + scope, parameters, delegate(Web.ResponseCode code, Page page)
            {
                status = code == Web.ResponseCode.SUCCESS ? Status.Loaded : Status.Error;
                if (status == Status.Loaded) currentPage = page;
                if (callback != null) callback();
            }, Web.RequestMethod.GET);
        }
    }
}
