/// <summary>
/// Ad networks, numbered as the unit table's platform column (AdsUnitsData.platform).
/// </summary>
public enum AdsPlatform
{
    Facebook = 1,
    AdMob = 2,
    Vungle = 3,
    Unity = 4,
    Mobvista = 5,
    IronSource = 6,
    Applovin = 7,
}
