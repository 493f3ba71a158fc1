/*
 * Four request kinds with fixed values; None is 0 and so is the default.
 */
namespace RalbeTec.Hook {
    public enum RequestId {
        None = 0,
        ChangeModleLine = 1,
        ChangeColor = 2,
        DrawCross = 3,
    }
}
