/*
 * Two horizontal directions; LEFT and RIGHT share the values of Left and Right.
 */
namespace RallaNo.GameWorld
{
    public enum Facing
    {
        Left,
        Right,
        LEFT = Left,
        RIGHT = Right
    }
}
