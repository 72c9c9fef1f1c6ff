/*
 * Converts refund records between business objects and database rows, caching rows in a static
 * dictionary keyed by UserRefundId. GetAll rebuilds the cache from the table. Create, Save and
 * Remove map a business record onto its cached or new row and call that row's persistence method.
 */
using System.Linq;
using System.Collections.Generic;
using QUARENEX.Models.DB;
using Melsatra.Data;
using Business = QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class UserRefundDao
    {
        private static Dictionary<int, UserRefund> _dbObjectDictionary = new Dictionary<int, UserRefund>();

        static UserRefund Map(Business.UserRefund record)
        {
            // Only UserRefundId selects the cached row. RefundType and RefundReferenceId are then
            // overwritten on it.
            UserRefund dbObject = (_dbObjectDictionary.ContainsKey(record.UserRefundId)) ? _dbObjectDictionary[record.UserRefundId] : new UserRefund ();
            dbObject.UserRefundId = record.UserRefundId;
            dbObject.RefundType = record.RefundType;
            dbObject.RefundReferenceId = record.RefundReferenceId;
            return dbObject;
        }

        static Business.UserRefund Map(UserRefund record)
        {
            return new Business.UserRefund
            {
                UserRefundId = record.UserRefundId,
                RefundType = record.RefundType,
                RefundReferenceId = record.RefundReferenceId,
            };
        }

        public static IEnumerable<Business.UserRefund> GetAll() {
            var records = IDataAccessObjectExtensionMethods.Connection.Table<UserRefund>().ToList();
            _dbObjectDictionary = records.ToDictionary(x => x.UserRefundId, x => x);
            return records.Select(Map);
        }


        public static void Create(this Business.UserRefund record) {
            var dbObject = Map(record);
            dbObject.Create();
            // Add uses the id the row holds after Create and throws ArgumentException if that id
            // is already cached.
            _dbObjectDictionary.Add(dbObject.UserRefundId, dbObject);
            // Keeps the business record's id equal to the row's id after Create.
            record.UserRefundId = dbObject.UserRefundId;
        }
        
        public static void Save(this Business.UserRefund record) {
            Map(record).Save();
        }
        
        public static void Remove(this Business.UserRefund record) {
            Map(record).Remove();
            _dbObjectDictionary.Remove(record.UserRefundId);
        }
    }    
}
