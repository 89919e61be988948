using System;

namespace RallaNo.Physics.Enums
{
    /// <summary>
    /// Collision bits. Two geoms touch only if each one's CollidesWith holds the other's category.
    /// The named members are the roles the game gives to the numbered bits.
    /// </summary>
    [Flags]
    public enum CollisionCategories
    {
        None = 0,
        Cat1 = 1 << 0, Cat2 = 1 << 1, Cat3 = 1 << 2, Cat4 = 1 << 3, Cat5 = 1 << 4, Cat6 = 1 << 5, Cat7 = 1 << 6,
        Cat8 = 1 << 7, Cat9 = 1 << 8, Cat10 = 1 << 9, Cat11 = 1 << 10, Cat12 = 1 << 11, Cat13 = 1 << 12,
        Cat14 = 1 << 13, Cat15 = 1 << 14, Cat16 = 1 << 15, Cat17 = 1 << 16, Cat18 = 1 << 17, Cat19 = 1 << 18,
        Cat20 = 1 << 19, Cat21 = 1 << 20, Cat22 = 1 << 21, Cat23 = 1 << 22, Cat24 = 1 << 23, Cat25 = 1 << 24,
        Cat26 = 1 << 25, Cat27 = 1 << 26, Cat28 = 1 << 27, Cat29 = 1 << 28, Cat30 = 1 << 29, Cat31 = 1 << 30,
        All = int.MaxValue,

        Ground = Cat1,                      // floors and stair steps: the default category of every geom
        Player = Cat2,                      // Herbert; coppers allow Cat2 so that they can kick him
        StepUp = Cat3,                      // steps that walking zombies climb; lifts pass through Cat3
        Visitor = Cat4,                     // kicks skip Cat4 (player: Visitor, copper: Cat4); lifts pass through
        BuildingAndLiftWalls = Cat5,        // coppers collide with Cat5 only while inside; lifts pass through
        LargePlatform = Cat6,               // platforms the player passes through
        Character01 = Cat7,                 // upright zombies; coppers set themselves to Cat7
        Lift = Cat8,                        // lift guards the player passes through; the lift cars are Cat11
        BodyPartCollidesWithGround = Cat9,  // lying zombies
        StepDown = Cat10,                   // steps that walking zombies pass through; lifts pass through Cat10
    }
}
