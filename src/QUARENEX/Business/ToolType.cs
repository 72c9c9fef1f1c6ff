/*
 * Six tool kind strings, each equal to its name. Recipe, Tool, ToolConfig and
 * ShopGacha.UnlockByToolType are plain string fields, so a misspelt value compiles.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class ToolType
	{
        public const string Pan = "Pan";
        public const string Pot = "Pot";
        public const string Oven = "Oven";
        public const string Grill = "Grill";
        public const string Fryer = "Fryer";
        public const string Fridge = "Fridge";
    }
}
