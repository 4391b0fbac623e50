/// <summary>
/// Ad formats, numbered as the unit table's type column (AdsUnitsData.type).
/// </summary>
public enum AdsType
{
    Page = 2,
    Video = 3,
}
