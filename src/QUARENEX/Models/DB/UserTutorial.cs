/*
 * Maps a user_tutorial row that names a tutorial, the tutorial it requires, an action type and a
 * recorded flag.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
    [Table("user_tutorial")]
    public class UserTutorial : IDataAccessObject
    {
		public UserTutorial ()
		{
        }

        /// <summary>
        /// SQLite assigns this key on insert, and TutorialName has no unique index here, so
        /// duplicate names are not rejected.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("user_tutorial_id")]
        public int UserTutorialId { get; set; }

        [Column("tutorial_name")]
        public string TutorialName { get; set; }

        [Column("require_tutorial_name")]
        public string RequireTutorialName { get; set; }

        [Column("action_type")]
        public string ActionType { get; set; }

		[Column("recorded")]
		public bool Recorded { get; set; }
    }
}
