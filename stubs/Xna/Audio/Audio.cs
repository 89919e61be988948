// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Audio), written from the game's callers: silent XACT; no file is read and every cue finishes at once.
namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
        }

        public void Update()
        {
        }

        public void SetGlobalVariable(string name, float value)
        {
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }
    }

    public class Cue
    {
        internal Cue(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public bool IsPlaying => false;
        public bool IsStopped { get; private set; }

        public void Play()
        {
            // Real XNA plays the sound here and keeps IsStopped false until it ends; this stub
            // plays nothing and reports it stopped at once.
            IsStopped = true;
        }

        public void Stop(AudioStopOptions options)
        {
            IsStopped = true;
        }

        public void Apply3D(AudioListener listener, AudioEmitter emitter)
        {
        }

        public void SetVariable(string name, float value)
        {
        }
    }

    public enum AudioStopOptions
    {
        Immediate
    }

    public class AudioListener
    {
        /// <summary>
        /// The value is discarded and there is no getter, unlike XNA's AudioListener, which keeps
        /// Position.
        /// </summary>
        public Vector3 Position { set { } }
    }

    public class AudioEmitter
    {
        public Vector3 Position { set { } }
    }
}
