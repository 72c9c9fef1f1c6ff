namespace QUARENEX.Business
{
	/// <summary>
	/// States of an event seat; stored in UserEventSeat.ActionType.
	/// </summary>
	public class UserEventSeatActionType
	{
        public const string Cooldown = "Cooldown";
    }
}
