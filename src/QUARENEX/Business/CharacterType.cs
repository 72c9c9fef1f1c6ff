namespace QUARENEX.Business
{
	/// <summary>
	/// Kinds of character in a trigger event scene; the names are stored in TriggerEventCharacter.CharacterType.
	/// </summary>
	public enum CharacterType
	{
        Pet
    }
}
