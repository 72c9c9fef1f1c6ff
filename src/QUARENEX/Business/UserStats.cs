/*
 * Plain counters and flags for one player's statistics, including a cached event id, level and
 * level start time, and invite overlay and accept counts. Nothing here raises change notification.
 */
namespace QUARENEX.Business
{
    public class UserStats
    {
        public UserStats()
        {
        }
        
        /// <summary>
        /// PK
        /// </summary>
        public int UserStatsId { get; set; }
        public bool UsedCheat { get; set; }
        public int WinFoodQuizCount { get; set; }
        public int UseMagicPowderCount { get; set; }
        public int CookCount { get; set; }
        public int ShinyCookCount { get; set; }
        public int LevelDishCount { get; set; }
        public bool FacebookButtonShown { get; set; }
        public bool FacebookShared { get; set; }

        public int CacheEventId { get; set; }
        public int CacheEventLevel { get; set; }
        /// <summary>
        /// A long, unlike the int counters around it.
        /// </summary>
        public long CacheEventLevelStartTime { get; set; }

        public int FBInviteOverlayCount { get; set; }
        public int FBInviteAcceptCount { get; set; }
    }
}
