/*
 * A plain record of the match count for one tag, alongside the linked Tag; it raises no
 * notification.
 */
namespace QUARENEX.Business
{
    public class UserTag
    {
        public UserTag ()
        {
        }
        
        /// <summary>
        /// PK
        /// </summary>
        public int TagId { get; set; }
        public int MatchCount { get; set; }

        /// <summary>
        /// 从Tag表上来
        /// </summary>
        public Tag Tag { get; set; }
    }
}
