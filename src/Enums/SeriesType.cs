/*
 * Numbers the device series 2 to 8; 0 is unknown and no member has 1.
 */
namespace NetworkDeviceLibrary.Enums
{
    public enum SeriesType
    {
        SeriesUnknown = 0,
        Series8000 = 2,
        Series12000 = 3,
        Series16000 = 4,
        Series20000 = 5,
        Series24000 = 6,
        Series32000 = 7,
        NetRiver4000 = 8
    }
}
