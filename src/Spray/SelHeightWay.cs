/*
 * Three height-source choices with implicit values, so LevelHeight is 0.
 */
namespace RalbeTec.Spray
{
    public enum SelHeightWay
    {
        LevelHeight,
        RoomOffset,
        SkePlan
    }
}
