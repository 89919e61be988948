// Stand-in for XNA 3.1 (Microsoft.Xna.Framework), written from the game's callers.
namespace Microsoft.Xna.Framework
{
    public enum ContainmentType
    {
        Disjoint,
        Contains,
        Intersects
    }
}
