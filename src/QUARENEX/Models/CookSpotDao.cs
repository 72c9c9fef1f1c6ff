/*
 * Reads every cook spot row through the shared connection and copies its spot number and unlock
 * settings into a business CookSpot, creating the objects lazily as the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class CookSpotDao
    {
        public static IEnumerable<CookSpot> GetAll()
        {
            var cookSpots = IDataAccessObjectExtensionMethods.Connection.Table<DB.CookSpot>().ToList();
            return cookSpots.Select(Map);
        }

        private static CookSpot Map(DB.CookSpot record)
        {
            return new Business.CookSpot
            {
                Spot = record.Spot,
                UnlockDinerLevel = record.UnlockDinerLevel,
                UnlockType = record.UnlockType,
                UnlockRequireAmount = record.UnlockRequireAmount
            };
        }
    }
}
