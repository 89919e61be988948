namespace Carrion.Entities
{
    /// <summary>
    /// States shared by the AI characters; Dead is read from a zombie, so it is ZombieState.Dead.
    /// </summary>
    public class BaseAI
    {
        public enum States
        {
            Dead = ZombieState.Dead
        }
    }
}
