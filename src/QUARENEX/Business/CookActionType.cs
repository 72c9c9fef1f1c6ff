namespace QUARENEX.Business
{
	/// <summary>
	/// States of a cook spot; the names are stored in UserCookSpot.ActionType.
	/// </summary>
	public enum CookActionType
	{
        Cook,
        Complete
    }
}
