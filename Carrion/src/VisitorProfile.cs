/*
 * Pairs a visitor's alive and dead model names with an icon name, plus an Available flag that
 * starts true.
 */
namespace Carrion
{
    public class VisitorProfile
    {
        public string AliveModel;
        public string DeadModel;
        public string Icon;

        public bool Available = true;

        public VisitorProfile(string alive, string dead, string icon)
        {
            AliveModel = alive;
            DeadModel = dead;
            Icon = icon;
        }
    }
}
