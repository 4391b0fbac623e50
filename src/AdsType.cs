/// <summary>
/// Ad formats, numbered as the unit table's type column (AdsUnitsData.type). The Facebook files
/// spell them Page/Vedio and the AdMob files PAGE/VIDEO: both spellings are the same members.
/// </summary>
public enum AdsType
{
    Page = 2,
    PAGE = Page,
    Vedio = 3,
    VIDEO = Vedio,
}
