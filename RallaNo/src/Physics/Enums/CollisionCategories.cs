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
        Cat8 = 1 << 7, Cat9 = 1 << 8, Cat10 = 1 << 9, Cat11 = 1 << 10,
        All = int.MaxValue,

        Ground = Cat1,                      // floors and stair steps: the default category of every geom
        Player = Cat2,                      // Herbert; coppers allow Cat2 so that they can kick him
        Visitor = Cat4,                     // kicks skip Cat4 (player: Visitor, copper: Cat4); lift cars pass through
        StepUp = Cat4,                      // same bit as Visitor: walking zombies collide with it, lying ones do not
        BuildingAndLiftWalls = Cat5,        // coppers collide with Cat5 only while inside; lift cars pass through
        BodyPartCollidesWithGround = Cat6,  // lying and pass-through zombies: they rest on ground, lifts and each other
        LargePlatform = Cat6,               // same bit: the player (who disallows it) passes through those zombies
        Character01 = Cat9,                 // walking zombies; not Cat7, the coppers' bit, so that a zombie making
                                            // way for a copper (it disallows Character01) still touches it
        Lift = Cat8,                        // lift guards the player passes through; the lift cars are Cat11
        StepDown = Cat10,                   // steps that walking zombies pass through; lift cars pass through Cat10
    }
}
