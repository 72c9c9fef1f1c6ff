/*
 * Reads the whole booster table through the shared connection and maps each row onto a business
 * Booster with the same field values.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class BoosterDao
    {
        public static IEnumerable<Booster> GetAll()
        {
            var boosters = IDataAccessObjectExtensionMethods.Connection.Table<DB.Booster>().ToList();
            // Mapping is deferred: each enumeration of the result creates fresh Booster objects
            // from the already loaded list.
            return boosters.Select(Map);
        }

        private static Booster Map(DB.Booster record)
        {
            return new Business.Booster
            {
                BoosterId = record.BoosterId,
                UnlockDinerLevel = record.UnlockDinerLevel,
                Icon = record.Icon,
                Order = record.Order,
                RewardGroup = record.RewardGroup,
                BuyCurrencyType = record.BuyCurrencyType,
                BuyCurrencyAmount = record.BuyCurrencyAmount
            };
        }
    }
}
