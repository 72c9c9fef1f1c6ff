/*
 * Maps rows of the user_refund table: an auto-numbered list pairing a refund type with a reference
 * id. Nothing in this mapping prevents duplicate pairs.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_refund")]
	public class UserRefund : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey, AutoIncrement]
		[Column("user_refund_id")]
		public int UserRefundId { get; set; }

		[Column("refund_type")]
		public string RefundType { get; set; }

		[Column("refund_reference_id")]
		public int RefundReferenceId { get; set; }
	}
}
