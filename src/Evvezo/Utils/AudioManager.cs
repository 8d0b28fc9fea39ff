/*
 * Routes note playback to one of two native back ends: a prebuilt sound pool, or a synthesizer
 * loaded with a named sound font. The private mode field picks the back end for every call and
 * defaults to SOUND_POOL, so Initialize loads the pool unless the mode has already changed.
 * LoadSoundFont switches between the back ends. In sound-font mode, PlaySound records each note,
 * and Update later releases notes whose time has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Evvezo.Utils
{
    public class AudioManager : SingletonMono<AudioManager>
    {

        /// <summary>
        /// True once neither back end reports an ongoing load.
        /// </summary>
        public bool Initialized
        {
            get
            {
                return !IsLoading;
            }
        }
        private Mode mode;
        private string soundName;
        public bool cancelSound;

        private enum Mode
        {
            SOUND_POOL,
            SOUND_FONT
        };
        /// <summary>
        /// Rotates through 0 to 7 so that consecutive synthesizer notes land on different channels.
        /// </summary>
        private short channel;
        /// <summary>
        /// Notes still sounding on the synthesizer, each with the real time at which Update sends
        /// its NoteOff.
        /// </summary>
        private List<Note> notes = new List<Note>(20);

        /// <summary>
        /// The onProgress and onCompleted arguments are not used here.
        /// </summary>
        public void Initialize(Action<float> onProgress = null, Action onCompleted = null)
        {
            if (mode == Mode.SOUND_POOL)
            {
                Brasanix.SoundPool.Load(true);
                soundName = "Default";
            }
            else
            {
                soundName = "GrandPianoOne-1";
                Brasanix.Synthesizer.SetGain(1.6f);
                Brasanix.Synthesizer.Load("GrandPianoOne-1", true);
                Brasanix.Synthesizer.Start();
            }
        }

        /// <summary>
        /// Does nothing if the name is already loaded. For "Default" while already in pool mode, it
        /// also returns before soundName is updated.
        /// </summary>
        public void LoadSoundFont(string name, bool parallel = false)
        {
            if (soundName == name) return;

            if (name == "Default")
            {
                if (mode == Mode.SOUND_POOL) return;

                mode = Mode.SOUND_POOL;
                // Pending notes are dropped because the synthesizer is stopped and unloaded next,
                // so Update must not send NoteOff to it.
                notes.Clear();

                Brasanix.Synthesizer.Stop();
                Brasanix.Synthesizer.Unload();
                Brasanix.SoundPool.Load(parallel);
            }
            else
            {
                // The pool is unloaded only when leaving pool mode. Switching from one font to
                // another only stops and reloads the synthesizer.
                if (mode == Mode.SOUND_POOL)
                {
                    Brasanix.SoundPool.Unload();
                }

                mode = Mode.SOUND_FONT;

                Brasanix.Synthesizer.Stop();
                Brasanix.Synthesizer.Load(name, false);
                Brasanix.Synthesizer.Start();
            }

            soundName = name;
        }

        public bool IsLoading
        {
            get
            {
                return Brasanix.Synthesizer.IsLoading() || Brasanix.SoundPool.IsLoading();
            }
        }

        public void FinishLoading()
        {
            Brasanix.Synthesizer.FinishLoading();
            Brasanix.SoundPool.FinishLoading();
        }

        public bool MuteSFX
        {
            get;
            set;
        }

        public void PlaySound(int id, float volume = 1)
        {
            if (cancelSound) {
                return;
            }
            if (mode == Mode.SOUND_FONT)
            {
                // Volume is scaled to a MIDI-style velocity and truncated. For example, 1 becomes
                // 127 and 0.5 becomes 63.
                Brasanix.Synthesizer.NoteOn(channel, (short)id, (short)(volume * 127));
                // Each note is held for 1.5 s of unscaled real time, so timeScale changes do not
                // affect its length.
                notes.Add(new Note(channel, (short)id, Time.realtimeSinceStartup + 1.5f));

                channel++;
                // After channel 7 the counter goes to 8 and is reset to 0.
                if (channel >= 8) channel = 0;
            }
            else
            {
                Brasanix.SoundPool.Play(id, volume);
            }
        }

        /// <summary>
        /// The pool is paused, but the synthesizer is fully stopped. StartSession reverses either
        /// case.
        /// </summary>
        public void StopSession()
        {
            if (mode == Mode.SOUND_POOL)
            {
                Brasanix.SoundPool.Pause();
            }
            else
            {
                Brasanix.Synthesizer.Stop();
            }
        }

        public void StartSession()
        {
            if (mode == Mode.SOUND_POOL)
            {
                Brasanix.SoundPool.Resume();
            }
            else
            {
                Brasanix.Synthesizer.Start();
            }
        }
        private void Update()
        {
            if (mode == Mode.SOUND_FONT)
            {
                var time = Time.realtimeSinceStartup;
                for (int i = 0; i < notes.Count; i++)
                {
                    var note = notes[i];
                    if (time >= note.time)
                    {
                        Brasanix.Synthesizer.NoteOff(note.channel, note.key);
                        // Stepping i back before removing keeps the scan on the element that
                        // shifts into slot i. Remove takes out the first match, and that is index
                        // i because every earlier note was kept.
                        --i;
                        notes.Remove(note);
                    }
                }
            }
        }

        private void OnApplicationQuit()
        {
            Brasanix.Synthesizer.Stop();
        }

        /// <summary>
        /// Unlike StopSession, this uses the synthesizer's Pause and Resume instead of Stop and
        /// Start.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                if (mode == Mode.SOUND_POOL)
                {
                    Brasanix.SoundPool.Pause();
                }
                else
                {
                    Brasanix.Synthesizer.Pause();
                }
            }
            else
            {
                if (mode == Mode.SOUND_POOL)
                {
                    Brasanix.SoundPool.Resume();
                }
                else
                {
                    Brasanix.Synthesizer.Resume();
                }
            }
        }

        private class Note
        {
            public short key;
            public short channel;
            public float time;

            public Note(short channel, short key, float time)
            {
                this.channel = channel;
                this.key = key;
                this.time = time;
            }
        }
    }
}
