namespace RallaNo.GameWorld
{
    /// <summary>
    /// Values of GameEntity.State shared by the characters. For zombies they line up with ZombieState
    /// (Dead, Reanimating, Shuffling, Eating, BeingKicked), for the player with PlayerStates
    /// (Standing, Jumping = Mid_Air, Falling = Gliding).
    /// </summary>
    public static class GameEntityState
    {
        public const int Idle = 0;
        public const int Reanimating = 1;
        public const int Lunging = 2;
        public const int Biting = 3;
        public const int Dying = 4;
        public const int Mid_Air = 2;
        public const int Gliding = 3;
    }
}
