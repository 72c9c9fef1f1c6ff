/*
 * Converts invite reward records between business objects and database rows, caching rows in a
 * static dictionary keyed by InviteCount. GetAll reloads the rows and rebuilds the cache. Create,
 * Save and Remove map a business record onto its cached or new row and call that row's persistence
 * method.
 */
using System.Linq;
using System.Collections.Generic;
using QUARENEX.Models.DB;
using Melsatra.Data;
using Business = QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class UserFBInviteRewardDao
    {
        private static Dictionary<int, UserFBInviteReward> _dbObjectDictionary = new Dictionary<int, UserFBInviteReward>();

        static UserFBInviteReward Map(Business.UserFBInviteReward record)
        {
            // For example, if InviteCount 5 is cached, mapping a record with InviteCount 5
            // overwrites that row's InviteState in place.
            UserFBInviteReward dbObject = (_dbObjectDictionary.ContainsKey(record.InviteCount)) ? _dbObjectDictionary[record.InviteCount] : new UserFBInviteReward ();
            dbObject.InviteCount = record.InviteCount;
            dbObject.InviteState = record.InviteState;
            return dbObject;
        }

        static Business.UserFBInviteReward Map(UserFBInviteReward record)
        {
            return new Business.UserFBInviteReward
            {
                InviteCount = record.InviteCount,
                InviteState = record.InviteState,
            };
        }

        public static IEnumerable<Business.UserFBInviteReward> GetAll() {
            var records = IDataAccessObjectExtensionMethods.Connection.Table<UserFBInviteReward>().ToList();
            _dbObjectDictionary = records.ToDictionary(x => x.InviteCount, x => x);
            return records.Select(Map);
        }


        public static void Create(this Business.UserFBInviteReward record) {
            var dbObject = Map(record);
            dbObject.Create();
            // Keyed by the row's InviteCount after Create. Add throws ArgumentException if that
            // count is already cached.
            _dbObjectDictionary.Add(dbObject.InviteCount, dbObject);
            record.InviteState = dbObject.InviteState;
        }
        
        public static void Save(this Business.UserFBInviteReward record) {
            Map(record).Save();
        }
        
        public static void Remove(this Business.UserFBInviteReward record) {
            Map(record).Remove();
            // Dictionary.Remove returns false rather than throwing when the count was never
            // cached.
            _dbObjectDictionary.Remove(record.InviteCount);
        }
    }    
}
