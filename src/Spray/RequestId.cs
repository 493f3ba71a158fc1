/*
 * Spray request kinds; rb01_Checked passes SelectRooms, and WPFDialog.MakeRequest passes any of
 * them.
 */
namespace RalbeTec.Spray
{
    public enum RequestId
    {
        None = 0,
        SelectRooms = 1,
        SelectReferLine = 2,
        PlaceSpray = 3,
    }
}
