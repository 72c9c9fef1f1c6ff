/*
 * Converts first-open records between business objects and database rows, holding at most one row
 * object in a static field instead of a dictionary. Every business record mapped for writing is
 * copied into that single instance, so all Create, Save and Remove calls go through it.
 */
using System.Linq;
using System.Collections.Generic;
using QUARENEX.Models.DB;
using Melsatra.Data;
using Business = QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class UserFirstOpenDao
    {
        private static UserFirstOpen _dbObject = null;

        static UserFirstOpen Map(Business.UserFirstOpen record)
        {
            // Created only when no row is held, that is, before GetAll runs or after GetAll found
            // an empty table.
            if (_dbObject == null) {
                _dbObject = new UserFirstOpen();
            }
            _dbObject.UserFirstOpenId = record.UserFirstOpenId;
            _dbObject.StatsType = record.StatsType;
            _dbObject.Opened = record.Opened;
            return _dbObject;
        }

        static Business.UserFirstOpen Map(UserFirstOpen record)
        {
            return new Business.UserFirstOpen
            {
                UserFirstOpenId = record.UserFirstOpenId,
                StatsType = record.StatsType,
                Opened = record.Opened,
            };
        }

        public static IEnumerable<Business.UserFirstOpen> GetAll() {
            var records = IDataAccessObjectExtensionMethods.Connection.Table<UserFirstOpen>().ToList();
            // Null when the table is empty. Rows beyond the first are returned but not held.
            _dbObject = records.FirstOrDefault();
            return records.Select(Map);
        }


        public static void Create(this Business.UserFirstOpen record) {
            var dbObject = Map(record);
            dbObject.Create();
            _dbObject = dbObject;
            record.UserFirstOpenId = dbObject.UserFirstOpenId;
        }
        
        public static void Save(this Business.UserFirstOpen record) {
            Map(record).Save();
        }
        
        public static void Remove(this Business.UserFirstOpen record) {
            // _dbObject stays set afterwards, so a later Create or Save writes through the same
            // instance.
            Map(record).Remove();
        }
    }    
}
