/// <summary>
/// Shared string keys.
/// </summary>
public class CommonString
{
	public const string CloudDB = "cloud_db";
	public const string CheatEnabled = "cheat_enabled";
	public const string AppVersion = "quarenex_app_version";
	public const string Language = "language";
	public const string LastCloudSaveDate = "last_cloud_save_date";

	public CommonString ()
	{
	}
}
