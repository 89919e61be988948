namespace Carrion.Entities
{
    /// <summary>
    /// States shared by the AI characters; Dead is read from a zombie, so it is ZombieStates.Dead.
    /// </summary>
    public class BaseAI
    {
        public enum States
        {
            Dead = (int)ZombieStates.Dead
        }
    }
}
