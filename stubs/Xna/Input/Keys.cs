// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input), written from the game's callers: keys, valued as Windows virtual-key codes.
namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        Back = 8, Tab = 9, Enter = 13, Escape = 27, Space = 32,
        Left = 37, Up = 38, Right = 39, Down = 40,
        P = 80, X = 88, F12 = 123,
        LeftShift = 160, LeftControl = 162, RightControl = 163, LeftAlt = 164, RightAlt = 165
    }
}
