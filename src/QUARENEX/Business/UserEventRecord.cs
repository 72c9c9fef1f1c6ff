/*
 * A plain pair of an event id and the reward level recorded for it.
 */
namespace QUARENEX.Business {
    public class UserEventRecord
    {
        public UserEventRecord ()
        {
        }
        
        public int EventId { get; set; }
        public int EventRewardLevel { get; set; }
    }
}
