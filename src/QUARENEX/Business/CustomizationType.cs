namespace QUARENEX.Business
{
	/// <summary>
	/// Customization kinds as strings; each must match Customization.CustomizationType in the data.
	/// </summary>
	public class CustomizationType
	{
        public const string KitchenPet = "KitchenPet";
        public const string PlayerHead = "PlayerHead";
        public const string PlayerBody = "PlayerBody";
        public const string PlayerHat = "PlayerHat";
    }
}
