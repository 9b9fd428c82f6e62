/// <summary>
/// Two character genders; Male is 0 and therefore the default value.
/// </summary>
public enum CharacterGender
{
	Male,
	Female
}
