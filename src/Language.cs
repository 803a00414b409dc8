/// <summary>
/// Supported languages; English comes first and is therefore the default zero value.
/// </summary>
public enum Language
{
    English,Chinese,Japnese
}
