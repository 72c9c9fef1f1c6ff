/*
 * Records one refund as a type string and the id that type refers to, with RefundType supplying
 * two string constants for that string.
 */
namespace QUARENEX.Business
{
    public class UserRefund
    {
        public UserRefund()
        {
        }
        
        public int UserRefundId { get; set; }
        /// <summary>
        /// customization or tool
        /// </summary>
        public string RefundType { get; set; }
        /// <summary>
        /// customizationId or toolId
        /// </summary>
        public int RefundReferenceId { get; set; }
    }

    /// <summary>
    /// String constants for the type text carried in UserRefund.RefundType.
    /// </summary>
    public class RefundType
    {
        public const string Customization = "Customization";
        public const string Tool = "Tool";
    }
}
