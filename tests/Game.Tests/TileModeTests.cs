/*
 * Drives the tile play mode frame by frame through the TileScene and Host helpers. It covers
 * playing the bundled song to the result scene, misses, revives and their limit, long-tile
 * scoring, importing a WAV file as a song, and the native and Unity audio paths. The constructor
 * runs before each fact: it resets the host, shuts the native audio pool down, zeroes the revive
 * counter and sets up the managers. Native play state is read straight from two DllImport entry
 * points. WriteBeats writes a beat track as a WAV file, and Import runs PSLoader in an open scene
 * and records what it shows each frame.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Brasanix;
using Evvezo.PianoChallenge;
using Evvezo.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TileModeTests
    {
        [DllImport("AudioPlugin")]
        static extern bool music_isPlaying();
        [DllImport("brasanix")]
        static extern bool brasanix_playAudio(int id, float volume);

        /// <summary>
        /// Nullable so it compares directly with SceneManager.CurrentScene, which these facts also
        /// see as null.
        /// </summary>
        static readonly ProjectConstants.Scenes? Result = ProjectConstants.Scenes.PSResultUI;

        /// <summary>
        /// xUnit builds a new instance for each fact, so this setup runs before every one.
        /// </summary>
        public TileModeTests()
        {
            Host.Reset();
            // The native pool lives as long as the process: each test starts from a fresh one.
            AndroidNativeAudio.Shutdown();
            Static.countPSContinuePopup = 0;
            TileScene.Managers();
        }

        [Fact]
        public void PlaysTheBundledSongToTheResult()
        {
            // Tiles sit in four lanes at x = -405, -135, 135 and 405, and 5 to 45 of them are
            // spawned after the first frame.
            TileScene s = TileScene.Open(TileScene.Bundled);
            Host.Step();
            Assert.Equal("Bundled", s.Get<UILabel>("lbSongName").text);
            Assert.InRange(s.Tiles.Count, 5, 45);
            Assert.All(s.Tiles, n => Assert.Contains(n.transform.localPosition.x, new[] { -405f, -135f, 135f, 405f }));

            // Music does not start on the tap itself but within half a second after it.
            s.TapStart();
            Assert.False(music_isPlaying());
            s.PlayUntil(music_isPlaying, 0.5f);
            Assert.True(music_isPlaying());

            // A star and the background effect every third of the song's 45 notes.
            s.PlayUntil(() => s.Get<int>("nTiles") == 14);
            Assert.Equal(0, s.gameplay.nStars);
            ParticleSystem bubbles = s.Get<ParticleSystem>("particleBubble");
            Assert.False(bubbles.isPlaying);
            s.PlayUntil(() => s.Get<int>("nTiles") == 15);
            Assert.Equal(1, s.gameplay.nStars);
            Assert.True(s.Get<System.Collections.Generic.List<GameObject>>("star")[0].activeSelf);
            Assert.True(bubbles.isPlaying && bubbles.maxParticles == 30);
            // A tile scores on release: the 15th, a long one, is still held.
            Assert.Equal(14, s.gameplay.score);

            // Play runs until a scene opens: the result scene, with the gameplay object as its
            // data.
            s.PlayUntil(() => SceneManager.Instance.CurrentScene != null);
            Assert.Equal(Result, SceneManager.Instance.CurrentScene);
            Assert.Same(s.gameplay, SceneManager.Instance.CurrentData);
            // All 3 stars are earned by the end: 45 / 3 tiles each.
            Assert.Equal(3, s.gameplay.nStars);
            // 42 short tiles score 1 each; the long ones, held through, 3, 3 and 6.
            Assert.Equal(54, s.gameplay.score);
            Assert.False(music_isPlaying());
        }

        [Fact]
        public void EscapeEndsTheSongAtOnce()
        {
            TileScene.Open(TileScene.Bundled);
            // Escape is pressed before any tap, and a single frame later the result scene is open.
            Host.PressKey(KeyCode.Escape);
            Host.Step();
            Assert.Equal(Result, SceneManager.Instance.CurrentScene);
        }

        [Fact]
        public void MissedTileBlinksOffersReviveAndTapResumes()
        {
            TileScene s = TileScene.Open(TileScene.Bundled);
            s.TapStart();
            PSNote missed = s.NextTile;
            // With no tap, the first tile is missed within a second: dead is set and the music
            // stops. 2.5 s later the continue popup opens and one revive is counted.
            Host.Run(1);
            Assert.True(s.Get<bool>("dead"));
            Assert.False(music_isPlaying());
            Host.Run(2.5f);
            Assert.Equal(ProjectConstants.Scenes.PSContinuePopup, SceneManager.Instance.CurrentScene);
            Assert.Equal(1, Static.countPSContinuePopup);
            // The camera has moved back: the missed tile waits on the touch line.
            Assert.Same(missed, s.NextTile);
            // The missed tile's bottom equals the touch line to one decimal place.
            Assert.Equal(s.Line, missed.Bottom, 1);
            Assert.True(missed.gameObject.activeSelf);

            // After Continue, a tap 40 units above the tile's bottom in its lane hits it, which
            // clears dead, restarts the music and scores 1.
            s.gameplay.Continue();
            s.Tap(missed.transform.localPosition.x, missed.Bottom + 40);
            Assert.False(s.Get<bool>("dead"));
            Assert.True(music_isPlaying());
            Assert.Equal(1, s.gameplay.score);

            // A death after the last tile is spawned holds the finish until the revive.
            s.PlayUntil(() => s.Get<bool>("finished"));
            // Six seconds without taps after the last spawn bring a miss, so the continue popup
            // opens instead of the result; after the revive and a hit, play goes on to the result
            // scene.
            Host.Run(6);
            Assert.Equal(ProjectConstants.Scenes.PSContinuePopup, SceneManager.Instance.CurrentScene);
            s.gameplay.Continue();
            s.Tap(s.NextTile.transform.localPosition.x, s.NextTile.Bottom + 40);
            s.PlayUntil(() => SceneManager.Instance.CurrentScene == Result, 8);
            Assert.Equal(Result, SceneManager.Instance.CurrentScene);
        }

        [Fact]
        public void TapInAnotherLaneOfTheTilesRowIsAMiss()
        {
            TileScene s = TileScene.Open(TileScene.Bundled);
            s.TapStart();
            PSNote next = s.NextTile;
            while (next.Bottom > s.Line) Host.Step();
            Host.Run(0.1f);
            // Picks a lane the tile is not in: 135 if the tile is at -405, otherwise -405.
            float lane = next.transform.localPosition.x == -405 ? 135 : -405;
            s.Tap(lane, next.Bottom + 40);
            Assert.True(s.Get<bool>("dead"));
            Assert.False(music_isPlaying());
            // The deadNote marker sits in the tapped lane and is hidden by the time the popup
            // shows, 3 s later.
            SpriteRenderer mark = s.Get<SpriteRenderer>("deadNote");
            Assert.Equal(lane, mark.transform.localPosition.x);
            Host.Run(3);
            Assert.False(mark.gameObject.activeSelf);
            Assert.Equal(ProjectConstants.Scenes.PSContinuePopup, SceneManager.Instance.CurrentScene);
        }

        [Fact]
        public void AfterThreeRevivesAMissEndsTheSong()
        {
            // With three revives already used, a miss goes straight to the result and the counter
            // goes back to 0.
            Static.countPSContinuePopup = 3;
            TileScene.Open(TileScene.Bundled).TapStart();
            Host.Run(4);
            Assert.Equal(Result, SceneManager.Instance.CurrentScene);
            Assert.Equal(0, Static.countPSContinuePopup);
        }

        [Fact]
        public void LongTileScoresByHowLongItIsHeld()
        {
            // One long note is reused for every case, and Setup is called again each round; with
            // these arguments Height is 1000.
            PSLongNote n = UnityEngine.Object.Instantiate(TileScene.Note(typeof(PSLongNote))).GetComponent<PSLongNote>();
            // Held 0 ms scores 1, held 250 ms scores 3 and held 900 ms scores 4; a further 100 ms
            // update runs after the release before the score is read.
            foreach (var (heldMs, score) in new[] { (0, 1), (250, 3), (900, 4) })
            {
                n.Setup(0, 500, 2);
                Assert.Equal(1000, n.Height);
                n.TouchDown(1, Vector2.zero);
                n.UpdateActions(heldMs);
                n.TouchUp(1);
                n.UpdateActions(100);
                Assert.Equal(score, n.score());
            }
        }

        [Fact]
        public void ImportedSongIsAnalysedAddedAndPlayed()
        {
            string wav = Path.Combine(Application.persistentDataPath, "beats.wav");
            // 8 beats at half a second each make 4 s of audio.
            WriteBeats(wav, 8);
            var shown = new System.Collections.Generic.List<(string, float, int)>();
            // Null means the loader closed its scene within 30 frames; the song list then holds
            // just the imported song.
            Assert.Null(Import(new LocalSong { title = "My beats", path = wav }, shown));
            Assert.Equal("My beats", PSSongManager.Instance.Songs.Single().title);
            // The bar and the percent move over several frames, and the song comes after 100%.
            Assert.Contains(shown, f => f.Item1 != "0%" && f.Item1 != "100%" && f.Item2 > 0 && f.Item2 < 1);
            Assert.Equal(("100%", 1f, 0), shown.Last());
            // No recorded frame has a song added yet, not even the one at 100%.
            Assert.All(shown, f => Assert.Equal(0, f.Item3));

            // Opening the imported file as a song gives 8 notes, one for each beat written.
            TileScene s = TileScene.Open(new PSSongInfo { title = "My beats", imported = true, MusicFile = wav });
            Host.Step();
            Assert.Equal(8, s.Get<PSSong>("song").notes.Length);
            Assert.NotEmpty(s.Tiles);
            s.TapStart();
            s.PlayUntil(music_isPlaying, 1);
            Assert.True(music_isPlaying());
        }

        [Fact]
        public void UnreadableFileShowsTheErrorAndAddsNothing()
        {
            // For a path with no file, the error shows, the progress bar is hidden and nothing is
            // added; the scene stays open, so Import returns the loader.
            PSLoader loader = Import(new LocalSong { title = "x", path = Path.Combine(Application.persistentDataPath, "none.wav") });
            Assert.True(Host.Get<GameObject>(loader, "errorMessage").activeSelf);
            Assert.False(Host.Get<UIProgressBar>(loader, "progress").gameObject.activeSelf);
            Assert.Empty(PSSongManager.Instance.Songs);
        }

        /// <summary>Runs the loader in an open scene; null once it has closed that scene.</summary>
        static PSLoader Import(LocalSong song, System.Collections.Generic.List<(string, float, int)> shown = null)
        {
            // HomeUI is opened first so the loop can tell when the loader closes the current
            // scene.
            SceneManager.Instance.OpenScene(ProjectConstants.Scenes.HomeUI, null, false);
            PSLoader loader = new GameObject("PSLoader").AddComponent<PSLoader>();
            loader.OnSet(song);
            // Runs at most 30 frames and stops early once no scene is current.
            for (int i = 0; i < 30 && SceneManager.Instance.CurrentScene != null; i++)
            {
                // What the open scene shows at each frame: the percent, the bar and the songs added.
                shown?.Add((Host.Get<UILabel>(loader, "percentText").text, Host.Get<UIProgressBar>(loader, "progress").value, PSSongManager.Instance.Songs.Count));
                Host.Step();
            }
            return SceneManager.Instance.CurrentScene == null ? null : loader;
        }

        /// <summary>A mono 16-bit WAV with a short tone every half second.</summary>
        static void WriteBeats(string path, int beats)
        {
            const int rate = 22050;
            // Half a second per beat: for 8 beats, n = 22050 * 8 / 2 = 88200 samples.
            int n = rate * beats / 2;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                // RIFF size is 36 header bytes plus n * 2 data bytes. The fmt chunk is 16 bytes:
                // PCM (1), one channel, the rate, a byte rate of rate * 2, a block align of 2 and
                // 16 bits per sample.
                w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(n * 2);
                for (int i = 0; i < n; i++)
                    w.Write((short)(i % (rate / 2) < rate / 10 ? 8000 * Math.Sin(i * 0.3) : 0));
            }
        }

        [Fact]
        public void PianoNotesGoToTheBackendOfTheMode()
        {
            AudioManager audio = AudioManager.Instance;
            // After setup, audio is initialised and the native pool is loaded.
            Assert.True(audio.Initialized);
            Assert.True(AndroidNativeAudio.AudioPoolLoaded());
            // The backend plays note 60 while a session runs. StopSession and pausing the host
            // make it refuse, and unpausing lets it play again.
            audio.PlaySound(60);
            Assert.True(brasanix_playAudio(60, 1));
            audio.StopSession();
            Assert.False(brasanix_playAudio(60, 1));
            audio.StartSession();
            Host.Pause(true);
            Assert.False(brasanix_playAudio(60, 1));
            Host.Pause(false);
            Assert.True(brasanix_playAudio(60, 1));

            // A soundfont other than Default unloads the native pool. Notes then go to
            // AudioManager's own list, where a note is still there at 1.4 s and gone by 1.6 s.
            audio.LoadSoundFont("GrandPianoOne-1");
            Assert.False(AndroidNativeAudio.AudioPoolLoaded());
            audio.PlaySound(60, 0.5f);
            IList notes = Host.Get<IList>(audio, "notes");
            Assert.Single(notes);
            Host.Run(1.4f);
            Assert.Single(notes);
            Host.Run(0.2f);
            Assert.Empty(notes);

            // Loading Default loads the native pool again, and the backend plays note 60.
            audio.LoadSoundFont("Default");
            Assert.True(AndroidNativeAudio.AudioPoolLoaded());
            Assert.True(brasanix_playAudio(60, 1));
        }

        [Fact]
        public void SoundEffectsPlayReplaceAndStop()
        {
            AudioEffect fx = AudioEffect.Instance;
            AudioSource first = Host.Get<AudioSource>(fx, "audioSource"), second = Host.Get<AudioSource>(fx, "audioSource2");
            AudioSource longer = Host.Get<AudioSource>(fx, "audioLongSource");
            AudioClip a = new AudioClip(), b = new AudioClip();
            fx.PlaySound(a, 0.5f);
            Assert.True(first.isPlaying && first.clip == a && first.volume == 0.5f);
            fx.PlaySound(b);
            // PlaySound(null) leaves the last clip on the first source.
            fx.PlaySound(null);
            Assert.Same(b, first.clip);
            // PlaySound2 and PlayLongSound use the second and the long source. StopSound stops the
            // first and the long source but leaves the second playing.
            fx.PlaySound2(a);
            fx.PlayLongSound(b);
            Assert.True(second.isPlaying && longer.isPlaying && longer.clip == b);
            fx.StopSound();
            Assert.False(first.isPlaying || longer.isPlaying);
            Assert.True(second.isPlaying);
        }
    }
}
