// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input), written from the game's callers: keys, valued as Windows virtual-key codes.
namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        Back = 8, Tab = 9, Enter = 13, Escape = 27, Space = 32,
        Left = 37, Up = 38, Right = 39, Down = 40,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F12 = 123,
        LeftShift = 160, RightShift = 161, LeftControl = 162, RightControl = 163, LeftAlt = 164, RightAlt = 165
    }
}
