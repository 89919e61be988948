namespace RallaNo
{
    /// <summary>
    /// The film-grain post effect that states bracket their scene with. Engine.FilmGrain stays null.
    /// </summary>
    public class FilmGrain
    {
        public void BeginCapture()
        {
        }

        public void EndCapture()
        {
        }
    }
}
