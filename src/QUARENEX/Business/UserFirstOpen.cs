/*
 * A plain record of whether a stats type has been opened, keyed by UserFirstOpenId; it raises no
 * change notification.
 */
namespace QUARENEX.Business
{
    public class UserFirstOpen
    {
        public UserFirstOpen()
        {
        }
        
        /// <summary>
        /// PK
        /// </summary>
        public int UserFirstOpenId { get; set; }
        public string StatsType { get; set; }
        public bool Opened { get; set; }
    }
}
