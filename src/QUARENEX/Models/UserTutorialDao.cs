/*
 * Persists tutorial progress through IDataAccessObjectExtensionMethods, mapping between the
 * Business and DB types. The cache is keyed by TutorialName, while UserTutorialId is carried as a
 * plain field. The name is therefore what links a Business record to its loaded DB instance for
 * Save and Remove.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class UserTutorialDao
    {
        /// <summary>
        /// Keys are tutorial names, so they must be non-null: ContainsKey, Add and ToDictionary all
        /// throw on a null key.
        /// </summary>
        private static Dictionary<string, DB.UserTutorial> _dbObjectDictionary = new Dictionary<string, DB.UserTutorial>();

        private static DB.UserTutorial Map(Business.UserTutorial record)
        {
            // A record whose name has changed finds no cached entry and gets a new object, even if
            // its UserTutorialId is the same.
            var dbObject = _dbObjectDictionary.ContainsKey(record.TutorialName) ? _dbObjectDictionary[record.TutorialName] : new DB.UserTutorial();
            dbObject.UserTutorialId = record.UserTutorialId;
            dbObject.TutorialName = record.TutorialName;
            dbObject.RequireTutorialName = record.RequireTutorialName;
            dbObject.ActionType = record.ActionType;
            dbObject.Recorded = record.Recorded;
            return dbObject;
        }

        private static Business.UserTutorial Map(DB.UserTutorial record)
        {
            return new Business.UserTutorial
            {
                UserTutorialId = record.UserTutorialId,
                TutorialName = record.TutorialName,
                RequireTutorialName = record.RequireTutorialName,
                ActionType = record.ActionType,
                Recorded = record.Recorded
            };
        }

        public static IEnumerable<Business.UserTutorial> GetAll()
        {
            var dbObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTutorial>().ToList();
            // Two rows with the same TutorialName make ToDictionary throw.
            _dbObjectDictionary = dbObjects.ToDictionary(x => x.TutorialName);
            return dbObjects.Select(x => Map(x));
        }

        public static void Create(this Business.UserTutorial record)
        {
            var dbObject = Map(record);
            IDataAccessObjectExtensionMethods.Create(dbObject);
            _dbObjectDictionary.Add(dbObject.TutorialName, dbObject);
            // Only the id is copied back; the name already matches the key added above.
            record.UserTutorialId = dbObject.UserTutorialId;
        }

        public static void Save(this Business.UserTutorial record)
        {
            IDataAccessObjectExtensionMethods.Save(Map(record));
        }

        public static void Remove(this Business.UserTutorial record)
        {
            var dbObject = Map(record);
            IDataAccessObjectExtensionMethods.Remove(dbObject);
            _dbObjectDictionary.Remove(dbObject.TutorialName);
        }
    }
}
