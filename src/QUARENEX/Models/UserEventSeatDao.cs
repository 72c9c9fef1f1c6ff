/*
 * Converts event seat records between business objects and database rows, caching rows in a static
 * dictionary keyed by Seat. After GetAll fills the cache, Save and Remove act on the same row
 * instances it loaded. Before that, each Map builds a new, uncached row.
 */
using System.Linq;
using System.Collections.Generic;
using QUARENEX.Models.DB;
using Melsatra.Data;
using Business = QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class UserEventSeatDao
    {
        /// <summary>
        /// Replaced wholesale on every GetAll, which drops rows cached by earlier Create calls.
        /// </summary>
        private static Dictionary<int, UserEventSeat> _dbObjectDictionary = new Dictionary<int, UserEventSeat>();

        static UserEventSeat Map(Business.UserEventSeat record)
        {
            // Seat alone is the key, so two business records with the same Seat but different
            // EventId map onto one cached row.
            UserEventSeat dbObject = (_dbObjectDictionary.ContainsKey(record.Seat)) ? _dbObjectDictionary[record.Seat] : new UserEventSeat ();
            dbObject.Seat = record.Seat;
            dbObject.Sequence = record.Sequence;
            dbObject.EventId = record.EventId;
            dbObject.EventQuestId = record.EventQuestId;
            dbObject.GuestId = record.GuestId;
            dbObject.ActionType = record.ActionType;
            dbObject.RemainTime = record.RemainTime;
            return dbObject;
        }

        static Business.UserEventSeat Map(UserEventSeat record)
        {
            return new Business.UserEventSeat
            {
                Seat = record.Seat,
                Sequence = record.Sequence,
                EventId = record.EventId,
                EventQuestId = record.EventQuestId,
                GuestId = record.GuestId,
                ActionType = record.ActionType,
                RemainTime = record.RemainTime,
            };
        }

        public static IEnumerable<Business.UserEventSeat> GetAll() {
            var records = IDataAccessObjectExtensionMethods.Connection.Table<UserEventSeat>().ToList();
            _dbObjectDictionary = records.ToDictionary(x => x.Seat, x => x);
            // Select is lazy, so each enumeration of the result builds fresh business objects.
            // Edits to those objects reach the row only through Save.
            return records.Select(Map);
        }


        public static void Create(this Business.UserEventSeat record) {
            var dbObject = Map(record);
            dbObject.Create();
            _dbObjectDictionary.Add(dbObject.Seat, dbObject);
            // Copies back whatever Seat the row holds after Create.
            record.Seat = dbObject.Seat;
        }
        
        public static void Save(this Business.UserEventSeat record) {
            Map(record).Save();
        }
        
        public static void Remove(this Business.UserEventSeat record) {
            Map(record).Remove();
            _dbObjectDictionary.Remove(record.Seat);
        }
    }    
}
