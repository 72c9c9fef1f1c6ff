/*
 * Loads every row of the achievement table through the shared connection and converts each into a
 * business Achievement by copying fields one for one.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class AchievementDao
    {
        public static IEnumerable<Achievement> GetAll()
        {
            // ToList runs the query now, but the Select below is lazy, so Map builds new objects
            // on every enumeration; an empty table yields an empty sequence.
            var achievements = IDataAccessObjectExtensionMethods.Connection.Table<DB.Achievement>().ToList();
            return achievements.Select(Map);
        }

        static Achievement Map(DB.Achievement record)
        {
            return new Business.Achievement
            {
                AchievementId = record.AchievementId,
                Order = record.Order,
                AchievementType = record.AchievementType,
                Level = record.Level,
                Amount = record.Amount,
                IOSAchievementId = record.IOSAchievementId,
                GooglePlayAchievementId = record.GooglePlayAchievementId,
                RewardCurrencyType = record.RewardCurrencyType,
                RewardCurrencyAmount = record.RewardCurrencyAmount,
                Icon = record.Icon
            };
        }
    }
}
