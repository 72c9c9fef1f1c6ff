/// <summary>
/// Shared numeric constants.
/// </summary>
public class CommonFloat
{
	/// <summary>
	/// This is the ratio which indicates how many map editor coordinates match in one
	/// map units in-app, e.g. 66.5 pixels in-app will be 1 map unit
	/// which is useful to maintain ratio of the original map items
	/// </summary>
	public const float MapScale = 66.5f;

	public CommonFloat ()
	{
	}
}
