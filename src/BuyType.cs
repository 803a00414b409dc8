/// <summary>
/// Purchase categories, with None first as the default zero value.
/// </summary>
public enum BuyType
{
    None, Battery, Slat, SavePoint
}
