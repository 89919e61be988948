/*
 * Wraps XACT sound for the game. Init must run first, creating the engine and the wave and sound
 * banks that every other call uses. Sounds are tracked in several places: playing cues in Cues,
 * looping names in Repeats, timed cues in Delayed, and narration lines in Narration and its queue.
 * Update must run every frame; it pumps the audio engine, starts delayed cues once due, replays
 * finished repeats and advances the narration queue.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using RallaNo.Camera;
using RallaNo.GameWorld;

namespace RallaNo
{
    /// <summary>
    /// The game's sound: XACT cues for effects, looped music, delayed sounds, positional sounds and narration lines.
    /// </summary>
    public static class EVDATIXAudioSystem
    {
        static AudioEngine AudioEngine;
        static WaveBank WaveBank;
        static SoundBank SoundBank;
        /// <summary>
        /// Play, PlaySoundDelay and Play3DSound check this flag. Test3DSound does not, and neither
        /// does a delayed cue already scheduled when Update starts it.
        /// </summary>
        static bool bDisabled = false;

        // Cues started and not yet stopped, with the entity a positional cue comes from (null for the others).
        static Dictionary<Cue, GameEntity> Cues = new Dictionary<Cue, GameEntity>();
        /// <summary>
        /// Holds one waiting cue per name; preloading the same name again replaces the waiting cue.
        /// </summary>
        static Dictionary<string, Cue> Preloaded = new Dictionary<string, Cue>();
        /// <summary>
        /// Maps a cue name to the volume it is replayed at by Update.
        /// </summary>
        static Dictionary<string, float> Repeats = new Dictionary<string, float>();
        /// <summary>
        /// Maps a cue that is prepared but not yet played to the timer that releases it.
        /// </summary>
        static Dictionary<Cue, Timer> Delayed = new Dictionary<Cue, Timer>();
        static AudioListener Listener = new AudioListener();

        /// <summary>
        /// Holds the last narration cue started. It stays null when sound was disabled at the time.
        /// </summary>
        static Cue Narration = null;
        static Queue<KeyValuePair<string, float>> NarrationQueue = new Queue<KeyValuePair<string, float>>();
        /// <summary>
        /// Never cleared here, not even by Purge, so a line marked as played stays marked.
        /// </summary>
        static List<string> PlayedOnce = new List<string>();

        public static Timer LowPriorityNarrationTimeout = new Timer();
        /// <summary>
        /// Only reset to 0 here, when a narration line starts.
        /// </summary>
        public static float TimeSinceLastNarration = 0;
        public static bool AllowNarration = true;

        /// <summary>
        /// The engine is created first because both banks are built on it.
        /// </summary>
        public static void Init(string globalSettings, string waveBank, string soundBank)
        {
            AudioEngine = new AudioEngine(globalSettings);
            WaveBank = new WaveBank(AudioEngine, waveBank);
            SoundBank = new SoundBank(AudioEngine, soundBank);
        }

        /// <summary>
        /// Plays a cue positionally; XACT refuses (ArgumentException) on speaker layouts it cannot pan to.
        /// </summary>
        public static void Test3DSound(string cue)
        {
            Cue test = SoundBank.GetCue(cue);
            test.Apply3D(new AudioListener(), new AudioEmitter());
            test.Play();
        }

        public static void DisableSound(bool bDisable)
        {
            bDisabled = bDisable;
        }

        public static void Preload(string cue)
        {
            Preloaded[cue] = SoundBank.GetCue(cue);
        }

        /// <summary>
        /// Removing a preloaded cue from Preloaded means each Preload serves one play. Later plays
        /// of that name fetch a fresh cue from the sound bank.
        /// </summary>
        static Cue Prepare(string name, float volume)
        {
            Cue cue;
            if (Preloaded.TryGetValue(name, out cue))
                Preloaded.Remove(name);
            else
                cue = SoundBank.GetCue(name);
            cue.SetVariable("Volume", volume);
            return cue;
        }

        static void Start(Cue cue, GameEntity emitter)
        {
            // Cues that have stopped on their own are pruned before each start so the dictionary
            // does not grow. The keys are copied because removing entries while enumerating them
            // would throw.
            foreach (Cue old in new List<Cue>(Cues.Keys))
            {
                if (old.IsStopped)
                    Cues.Remove(old);
            }
            cue.Play();
            Cues[cue] = emitter;
        }

        /// <summary>
        /// Returns null when sound is disabled, and callers keep that null.
        /// </summary>
        static Cue Play(string name, float volume)
        {
            if (bDisabled)
                return null;
            Cue cue = Prepare(name, volume);
            Start(cue, null);
            return cue;
        }

        /// <summary>
        /// Only cues in Cues count, so a delayed cue that is still waiting does not count as
        /// playing.
        /// </summary>
        static bool IsPlaying(string name)
        {
            foreach (Cue cue in Cues.Keys)
            {
                if (cue.Name == name && cue.IsPlaying)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Stops the cues of that name (any name when null) from that entity (any when null).
        /// </summary>
        static void Stop(string name, GameEntity emitter)
        {
            foreach (Cue cue in new List<Cue>(Cues.Keys))
            {
                if ((name == null || cue.Name == name) && (emitter == null || Cues[cue] == emitter))
                {
                    cue.Stop(AudioStopOptions.Immediate);
                    Cues.Remove(cue);
                }
            }
        }

        public static void PlaySound(string cue)
        {
            Play(cue, 1f);
        }

        public static void PlaySound(string cue, float volume)
        {
            Play(cue, volume);
        }

        /// <summary>
        /// Plays a cue and plays it again (in Update) whenever it has finished, until it is stopped.
        /// </summary>
        public static void PlaySoundRepeat(string cue, float volume)
        {
            // Calling this again for a name that is already playing only changes the volume used
            // for the next replay.
            Repeats[cue] = volume;
            if (!IsPlaying(cue))
                Play(cue, volume);
        }

        /// <summary>
        /// The flag is checked when the sound is scheduled. The cue is prepared now, which takes
        /// any preloaded cue, and Update plays it once the timer expires.
        /// </summary>
        public static void PlaySoundDelay(string cue, float volume, float delay)
        {
            if (bDisabled)
                return;
            Timer timer = new Timer();
            timer.SetSecondsToExpire(delay);
            timer.Start();
            Delayed[Prepare(cue, volume)] = timer;
        }

        public static void StopSound(string cue)
        {
            // Dropping the repeat keeps Update from restarting the sound. Waiting delayed cues of
            // that name are discarded and never play.
            Repeats.Remove(cue);
            foreach (Cue delayed in new List<Cue>(Delayed.Keys))
            {
                if (delayed.Name == cue)
                    Delayed.Remove(delayed);
            }
            Stop(cue, null);
        }

        /// <summary>
        /// Clears all sounds and narration. Preloaded cues and PlayedOnce survive.
        /// </summary>
        public static void Purge()
        {
            Repeats.Clear();
            Delayed.Clear();
            NarrationQueue.Clear();
            Narration = null;
            Stop(null, null);
        }

        public static void Blend(string name, float value)
        {
            AudioEngine.SetGlobalVariable(name, value);
        }

        public static void Play3DSound(GameEntity emitter, string cue, float volume)
        {
            if (bDisabled)
                return;
            Cue sound = Prepare(cue, volume);
            AudioEmitter source = new AudioEmitter();
            // The entity's 2D position is read once, at Z 0, and the listener is the camera
            // position. The sound does not follow later movement.
            source.Position = new Vector3(emitter.Position, 0);
            Listener.Position = SmartCamera.Cam.Position;
            sound.Apply3D(Listener, source);
            Start(sound, emitter);
        }

        public static void Stop3DSound(GameEntity emitter, string cue)
        {
            Stop(cue, emitter);
        }

        static void StartNarration(string cue, float volume)
        {
            if (!AllowNarration)
                return;
            // When narration is disallowed the line is simply dropped, and nothing here retries
            // it.
            Narration = Play(cue, volume);
            TimeSinceLastNarration = 0;
        }

        /// <summary>
        /// Plays a narration line over any line playing now. The prefix names the line's set ("ingame_", "log_intro").
        /// </summary>
        public static void PlayNarration(string cue, float volume, string prefix)
        {
            // Stopping by name halts every playing cue with the current line's name, then pending
            // lines are dropped.
            if (Narration != null)
                Stop(Narration.Name, null);
            NarrationQueue.Clear();
            StartNarration(cue, volume);
        }

        public static void QueueNarration(string cue, float volume)
        {
            // Because IsPlayingNarration also counts queued lines, a new line always waits behind
            // those already queued.
            if (IsPlayingNarration())
                NarrationQueue.Enqueue(new KeyValuePair<string, float>(cue, volume));
            else
                StartNarration(cue, volume);
        }

        public static bool IsPlayingNarration()
        {
            // Stays true between two queued lines, while the finished one has stopped and the next
            // is not yet dequeued.
            return (Narration != null && Narration.IsPlaying) || NarrationQueue.Count > 0;
        }

        /// <summary>
        /// Plays the line only when no narration is playing and the low-priority timeout is not running.
        /// </summary>
        public static bool PlayNarrationLowPri(string cue, float volume, string prefix)
        {
            if (!AllowNarration || IsPlayingNarration() || LowPriorityNarrationTimeout.Running)
                return false;
            PlayNarration(cue, volume, prefix);
            return true;
        }

        public static void PlayNarrationLowPriOnce(string cue, float volume, string prefix)
        {
            // A line is marked only when it actually passed the low-priority checks, so a refused
            // line can be tried again later.
            if (!PlayedOnce.Contains(cue) && PlayNarrationLowPri(cue, volume, prefix))
                PlayedOnce.Add(cue);
        }

        /// <summary>
        /// Starts due delayed sounds, replays finished repeats and plays the next queued narration line.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            // Pumps the XACT engine first, before any cue is started or checked this frame.
            AudioEngine.Update();

            // Copied for the same reason as in Start, since expired entries are removed inside the
            // loop.
            foreach (KeyValuePair<Cue, Timer> delayed in new List<KeyValuePair<Cue, Timer>>(Delayed))
            {
                if (delayed.Value.Expired)
                {
                    Delayed.Remove(delayed.Key);
                    Start(delayed.Key, null);
                }
            }

            foreach (KeyValuePair<string, float> repeat in new List<KeyValuePair<string, float>>(Repeats))
            {
                if (!IsPlaying(repeat.Key))
                    Play(repeat.Key, repeat.Value);
            }

            // At most one queued line starts per frame, and only after the previous one has
            // stopped.
            if (NarrationQueue.Count > 0 && (Narration == null || !Narration.IsPlaying))
            {
                KeyValuePair<string, float> next = NarrationQueue.Dequeue();
                StartNarration(next.Key, next.Value);
            }
        }
    }
}
