/// <summary>
/// The player's gender, as the server sends it (an int, unknown first).
/// </summary>
public enum eGenderKind
{
    Unknown,
    Male,
    Female,
}
