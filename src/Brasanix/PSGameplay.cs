/*
 * Runs one play-through of a piano-tile song. StartSong loads the note chart and the music, Init
 * resets the camera, pools, flags and counters, and Update drives every frame. GenerateNextNotes
 * takes tiles from pools and lays them out ahead of the scrolling note camera in one of four
 * lanes. UpdateNotes recycles tiles that scroll off, and UpdateTouch accepts a tap only on the
 * tile held in noteToTouch. An untouched tile scrolling past, or a tap that lands in noteToTouch's
 * row but misses every tile, calls GoDead; its state machine ends in a continue popup or the
 * result scene. Music plays through native AudioPlugin calls.
 */
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Evvezo.Utils;
using Evvezo.PianoChallenge;
using System.Runtime.InteropServices;

namespace Brasanix
{
    public class PSGameplay : MonoBehaviour
    {
        /// <summary>
        /// Set in Start and cleared in OnDestroy, so Instance is null before the first frame and
        /// after the object is destroyed.
        /// </summary>
        private static PSGameplay instance = null;
        /// <summary>
        /// Starting pool sizes only; the allocators instantiate extra tiles when a pool runs dry.
        /// </summary>
        const int LONG_NOTE_POOL_SIZE = 5;
        const int SIMPLE_NOTE_POOL_SIZE = 20;
        /// <summary>
        /// Seconds the countdown runs after the last chart note is spawned, before Finish opens the
        /// result scene.
        /// </summary>
        const float FINISH_TIME = 5f;

        [SerializeField]
        private Camera noteCamera;
        [SerializeField]
        private Camera bgCamera;

        // prefabs
        [SerializeField]
        private GameObject longNote;
        [SerializeField]
        private GameObject simpleNote;

        [SerializeField]
        private UIRoot uiRoot;

        [SerializeField]
        private GameObject touchLine;

        [SerializeField]
        private UILabel scoreLabel;

        [SerializeField]
        private SpriteRenderer deadNote;
        [SerializeField]
        private GameObject startNote;
        [SerializeField]
        private NoteTouchEffect touchEffect;
        [SerializeField]
        private Animation anmScoreDisplay;
        [SerializeField]
        private GameObject bannerStart;
        [SerializeField]
        private UILabel lbSongName;

        [Header("Live background variables")]
        [SerializeField] private ParticleSystem particleBubble;
        [SerializeField] private ParticleSystem particleSnow;
        [SerializeField] private SpriteRenderer sprMain;
        [SerializeField] private SpriteRenderer sprStar1;
        [SerializeField] private SpriteRenderer sprStar2;
        [SerializeField] private TweenAlpha tweenStar1;
        [SerializeField] private TweenAlpha tweenStar2;
        /// <summary>
        /// ShowStar shows only the entry at index nStars - 1.
        /// </summary>
        [SerializeField] private List<GameObject> star;

        private PSSong song;
        private byte[] mp3Data;
        private int nTiles;
        [HideInInspector]
        public int score;
        [HideInInspector]
        public int nStars;
        [HideInInspector]
        public int scoreToNextStar;
        [HideInInspector]
        public PSSongInfo currentSongInfo;
        private float lastTime;
        /// <summary>
        /// Pools hand out tiles from the end of the list and take them back when UpdateNotes drops
        /// a tile off screen.
        /// </summary>
        private List<PSLongNote> longNotePool;
        private List<PSSimpleNote> simpleNotePool;
        /// <summary>
        /// Live tiles in spawn order, so notes.First is the oldest tile on screen.
        /// </summary>
        private LinkedList<PSNote> notes;
        /// <summary>
        /// Finger id to the tile that finger pressed, so the release scores the right tile.
        /// </summary>
        private Dictionary<int, PSNote> holdNotes;
        /// <summary>
        /// The earliest untouched live tile; UpdateTouch ignores taps on any other tile.
        /// </summary>
        private PSNote noteToTouch;
        /// <summary>
        /// Index into song.notes of the next chart note to spawn.
        /// </summary>
        private int iLastVisibleNote;
        private float generateMs;
        /// <summary>
        /// Countdown in seconds; at zero, Update starts the music, or calls Finish once finished is
        /// set.
        /// </summary>
        private float waitTime;
        /// <summary>
        /// Lead-in in seconds before the music starts. Every tile is shifted up by this much scroll
        /// distance.
        /// </summary>
        private float waitDuration;
        private float activeHeight;
        /// <summary>
        /// Local y of the touch line, 486 units above the bottom edge of the screen.
        /// </summary>
        private float touchPos;
        private bool finished;
        private bool paused;
        private bool dead;
        private bool started;

        public static PSGameplay Instance
        {
            get
            {
                return instance;
            }
        }

        void Start()
        {
            instance = this;
        }

        void OnEnable()
        {
            AudioManager.Instance.StopSession();
        }

        void OnDisable()
        {
            music_stop();
            AudioManager.Instance.StartSession();
        }

        void OnApplicationPause(bool pause)
        {
            if(pause) {
                music_pause();
                paused = true;
            }
        }

        void OnDestroy()
        {
            instance = null;
            music_stop();
        }

        /// <summary>
        /// Scrolls the note camera up by unitsPerMs per elapsed millisecond. For example, at 2
        /// units/ms a 16.7 ms frame moves it about 33 units.
        /// </summary>
        void UpdateCamera(float dtms)
        {
            Vector3 pos = noteCamera.transform.localPosition;
            pos.y += unitsPerMs * dtms;
            noteCamera.transform.localPosition = pos;
        }

        void OnStartGame()
        {
            // remove tutorial
            bannerStart.SetActive(false);

            // tracking
            if(currentSongInfo.imported) {
                AnalyticsHelper.Instance.LogPSSongStart("upload");
            } else {
                AnalyticsHelper.Instance.LogPSSongStart("top_upload");
            }
        }

        void Finish()
        {
            music_stop();
            if(mp3Data != null) {
                mp3Data = null;
            }

            if(currentSongInfo.imported) {
                AnalyticsHelper.Instance.LogPSSongEnd("upload");
            } else {
                AnalyticsHelper.Instance.LogPSSongEnd("top_upload");
            }
            Static.countPSContinuePopup = 0;
            SceneManager.Instance.OpenScene (ProjectConstants.Scenes.PSResultUI, this, false);
        }

        /// <summary>
        /// Tests a 0.001 by 0.1 box just below the tap, in background-camera world space, against
        /// layer mask 4096. Any PSNote collider found there starts the song.
        /// </summary>
        void UpdateTouchNotStarted(Vector3 pos)
        {
            Vector2 from = bgCamera.ScreenToWorldPoint(pos);
            Vector2 to = new Vector2(from.x + 0.001f, from.y - 0.1f);
            Collider2D col = Physics2D.OverlapArea(from, to, 4096);
            if(col != null && col.gameObject.GetComponent<PSNote>() != null) {
                started = true;
                startNote.SetActive(false);
                OnStartGame();
            }
        }

        void UpdateNoStarted()
        {
            if(Input.touchCount > 0) {
                UpdateTouchNotStarted(Input.touches[0].position);
            }
        }

        float speedModifier = 1;

        /// <summary>
        /// Escape finishes at any time. GenerateNextNotes runs before the started check, so tiles
        /// are laid out while the game waits for the first tap.
        /// </summary>
        void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape)) {
                Finish();
            }

            if(song == null) {
                return;
            }

            GenerateNextNotes();

            if(!started) {
                UpdateNoStarted();
                return;
            }

            // The countdown counts in real seconds and holds while dead; when it reaches zero it
            // either starts the music or, once every tile is spawned, finishes the song.
            if(waitTime >= 0 && !dead) {
                waitTime -= Time.smoothDeltaTime;
                if(waitTime <= 0) {
                    if(finished) {
                        Finish();
                    } else {
                        music_start();
                    }
                }
            }

            if(dead) {
                UpdateDead();
            } else {
                // smoothDeltaTime is in seconds; this scales it to milliseconds for the camera and
                // note updates.
                float dtMs = Time.smoothDeltaTime * 1000;
                dtMs *= speedModifier;
                UpdateCamera(dtMs);
                UpdateNotes(dtMs);
                UpdateTouch();
            }
        }

        /// <summary>
        /// Pooled tiles live under this object at unit scale, and stay hidden until they are
        /// allocated and positioned.
        /// </summary>
        void InitNote(PSNote note)
        {
            note.gameObject.transform.SetParent(this.transform);
            note.gameObject.transform.localScale = Vector3.one;
            note.gameObject.SetActive(false);
        }

        private PSLongNote CreatePSLongNote()
        {
            PSLongNote note = Instantiate(longNote).GetComponent<PSLongNote>();
            InitNote(note);
            return note;
        }

        PSSimpleNote CreatePSSimpleNote()
        {
            PSSimpleNote note = Instantiate(simpleNote).GetComponent<PSSimpleNote>();
            InitNote(note);
            return note;
        }

        /// <summary>
        /// Imported songs are loaded from their file path. Built-in songs are read from a Resources
        /// TextAsset, whose bytes stay in mp3Data until Finish drops them. Init must run after
        /// LoadSong because it reads song.bpm and song.notes[0].
        /// </summary>
        public void StartSong(PSSongInfo songInfo)
        {
            currentSongInfo = songInfo;
            song = PSSongManager.Instance.LoadSong(songInfo);
            if(songInfo.imported) {
                music_load_file(songInfo.MusicFile);
            } else {
                mp3Data = (Resources.Load(songInfo.mp3File) as TextAsset).bytes;
                music_load(mp3Data, mp3Data.Length);
            }
            Init();
        }

        void Init()
        {
            finished = false;
            // The scroll speed is bpm / 60 units per ms; 120 bpm gives 2, so one 500 ms beat spans
            // 1000 units.
            unitsPerMs = song.bpm / 60.0f;
            activeHeight = uiRoot.activeHeight;
            Vector3 pos = noteCamera.transform.localPosition;
            pos.y = 0;
            noteCamera.transform.localPosition = pos;

            pos = touchLine.transform.localPosition;
            // The screen bottom sits at -activeHeight / 2. For example, an activeHeight of 1920
            // puts the touch line at -474.
            touchPos = -activeHeight / 2 + 486f;
            pos.y = touchPos;
            touchLine.transform.localPosition = pos;

            pos = startNote.transform.localPosition;
            pos.y = touchPos;
            startNote.transform.localPosition = pos;
            startNote.SetActive(true);

            deadNote.gameObject.SetActive(false);

            lastTime = 0;
            iLastVisibleNote = 0;
            generateMs = 0;

            // The lead-in is the time needed to scroll 486 units, minus the first note's time,
            // clamped at 0 and converted to seconds. At 2 units/ms with the first note at 100 ms,
            // it is (243 - 100) / 1000 = 0.143 s. A first note at 300 ms gives 0. This line reads
            // notes[0], so the chart must hold at least one note.
            waitDuration = 486f / unitsPerMs - song.notes[0].timeMs;
            if(waitDuration < 0) {
                waitDuration = 0;
            }
            waitDuration /= 1000;
            waitTime = waitDuration;

            // The pools are built once and reused across songs; on a restart, every pooled tile is
            // simply hidden again.
            if(longNotePool == null) {
                longNotePool = new List<PSLongNote>(LONG_NOTE_POOL_SIZE);
                for(int i = 0; i < LONG_NOTE_POOL_SIZE; i++) {
                    longNotePool.Add(CreatePSLongNote());
                }
            } else {
                foreach(PSLongNote note in longNotePool) {
                    note.gameObject.SetActive(false);
                }
            }

            if(simpleNotePool == null) {
                simpleNotePool = new List<PSSimpleNote>(SIMPLE_NOTE_POOL_SIZE);
                for(int i = 0; i < SIMPLE_NOTE_POOL_SIZE; i++) {
                    simpleNotePool.Add(CreatePSSimpleNote());
                }
            } else {
                foreach(PSSimpleNote note in simpleNotePool) {
                    note.gameObject.SetActive(false);
                }
            }

            // reset note pool
            if(notes != null) {
                // Tiles still live from an earlier song are hidden and go back to their pool before
                // the list is cleared.
                foreach(PSNote note in notes) {
                    note.gameObject.SetActive(false);
                    if(note.GetType() == typeof(PSLongNote)) {
                        longNotePool.Add((PSLongNote)note);
                    } else {
                        simpleNotePool.Add((PSSimpleNote)note);
                    }
                }
                notes.Clear();
            } else {
                notes = new LinkedList<PSNote>();
            }
            holdNotes = new Dictionary<int, PSNote>();

            noteToTouch = null;

            paused = false;
            dead = false;
            started = false;

            nTiles = 0;
            nStars = 0;
            score = 0;
            scoreToNextStar = 0;

            scoreLabel.text = "0";
            lbSongName.text = currentSongInfo.title;

            bannerStart.SetActive(true);
        }

        /// <summary>
        /// Pops the last pooled tile, or instantiates a new one when the pool is empty, so the pool
        /// can grow past its starting size.
        /// </summary>
        private PSLongNote allocateLongNote()
        {
            PSLongNote note;
            if(longNotePool.Count > 0) {
                int idLast = longNotePool.Count - 1;
                note = longNotePool[idLast];
                longNotePool.RemoveAt(idLast);
            } else {
                note = CreatePSLongNote();
            }
            return note;
        }

        private PSSimpleNote allocateSimpleNote()
        {
            PSSimpleNote note;
            if(simpleNotePool.Count > 0) {
                int idLast = simpleNotePool.Count - 1;
                note = simpleNotePool[idLast];
                simpleNotePool.RemoveAt(idLast);
            } else {
                note = CreatePSSimpleNote();
            }
            return note;
        }

        /// <summary>
        /// occupiers holds the latest tile placed in each of the four lanes. slots is a scratch
        /// list of free lane indexes. iLastSlot is the previous tile's lane, which is excluded so
        /// two consecutive tiles never share a lane while another lane is free.
        /// </summary>
        private PSNote[] occupiers = new PSNote[4];
        int[] slots = new int[4] { 0, 1, 2, 3 };
        int iLastSlot = -1;

        /// <summary>
        /// Spawns chart notes until one's bottom passes cameraY, which lies activeHeight + 486
        /// above the camera position. If the newest tile already reaches past that line, nothing is
        /// spawned.
        /// </summary>
        void GenerateNextNotes()
        {
            float cameraY = noteCamera.transform.localPosition.y + activeHeight + 486f;
            if(notes != null && notes.Last != null && notes.Last.Value.Top > cameraY) {
                return;
            }

            for(int i = iLastVisibleNote; i < song.notes.Length; i++) {
                PSSong.Note songNote = song.notes[i];
                generateMs = songNote.timeMs;

                // The tile is placed so that, after waitDuration plus timeMs of scrolling, it sits
                // at the touch line. For example, timeMs 1000, a 0.143 s lead-in, 2 units/ms and
                // touchPos -474 give 1143 * 2 - 474 = 1812.
                float top = (generateMs + waitDuration * 1000) * unitsPerMs + touchPos;
                float singleNoteDuration = 60000.0f / song.bpm;
                PSNote note;
                // Notes shorter than one beat become simple tiles and the rest become long tiles.
                // At 120 bpm a beat is 500 ms, so a 400 ms note is simple.
                if(songNote.durationMs < singleNoteDuration) {
                    note = allocateSimpleNote();
                } else {
                    note = allocateLongNote();
                }
                note.Setup(songNote.timeMs, songNote.durationMs, unitsPerMs);

                // select an empty slot
                int nSlots = 0;
                int j;
                // A lane is freed once its occupier's Top is below the new tile's y. Free lanes
                // other than the previous one are gathered into slots.
                for(j = 0; j < 4; j++) {
                    if(occupiers[j] != null && occupiers[j].Top < top) {
                        occupiers[j] = null;
                    }
                    if(occupiers[j] == null && j != iLastSlot) {
                        slots[nSlots++] = j;
                    }
                }
                // With no free lane, the pick falls back to any of the four entries left in slots
                // from earlier calls.
                int idSlot = UnityEngine.Random.Range(0, nSlots == 0 ? 4 : nSlots);
                idSlot = slots[idSlot];
                iLastSlot = idSlot;
                occupiers[idSlot] = note;

                // Lane centres are -405, -135, 135 and 405: four 270-unit lanes centred on x = 0.
                note.gameObject.transform.localPosition = new Vector3(-405 + 270 * idSlot, top, 0);
                note.gameObject.SetActive(true);
                notes.AddLast(note);
                iLastVisibleNote = i + 1;

                // Spawning the last chart note restarts the countdown at FINISH_TIME with finished
                // set, so the countdown's end calls Finish instead of music_start.
                if(iLastVisibleNote >= song.notes.Length) {
                    waitTime = FINISH_TIME;
                    finished = true;
                }

                // Generation stops at the first tile past cameraY. noteToTouch is refilled only
                // here when it was left null after the last listed tile was tapped; it takes the
                // first untouched tile in the list.
                if(note.Bottom > cameraY) {
                    if(noteToTouch == null) {
                        LinkedListNode<PSNote> n = notes.First;
                        for(; n.Value.Touched; n = n.Next);
                        noteToTouch = n.Value;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// MOVING slides the camera back, BLINKING flashes the missed tile, IDLE waits for the
        /// continue popup, and REVIVED accepts taps again.
        /// </summary>
        private enum DeadStatus
        {
            MOVING,
            BLINKING,
            IDLE,
            REVIVED
        }

        /// <summary>
        /// Pauses the music and seeks it to noteToTouch.Time / 1000. The camera is then glided back
        /// over 0.5 s so that the tile's bottom sits 486 units above the screen bottom, where Init
        /// put the touch line.
        /// </summary>
        void GoDead()
        {
            deadStatus = DeadStatus.MOVING;
            dead = true;
            paused = true;
            music_pause();
            music_seek(noteToTouch.Time / 1000);
            deadTime = 0.5f;
            targetCamPos = noteToTouch.Bottom - 486f + activeHeight / 2;
            // Constant speed that covers the whole distance in deadTime seconds.
            camMovingVel = (targetCamPos - noteCamera.transform.localPosition.y) / deadTime;

            blinkTime = 0;
            blink = true;

            // For a mistap, the deadNote sprite is stretched to the tile's height and moved to the
            // tapped lane. blinkHeight keeps the last height used, so the ratio rescales from the
            // previous size, starting at 486. Otherwise the untouched tile itself blinks.
            if(missedTap) {
                Vector3 scale = deadNote.transform.localScale;
                scale.y *= noteToTouch.Height / blinkHeight;
                blinkHeight = noteToTouch.Height;
                deadNote.transform.localScale = scale;
                Vector3 pos = deadNote.transform.localPosition;
                pos.y = noteToTouch.transform.localPosition.y + blinkHeight / 2;
                // lineMissed runs from -2 to 1 across the lanes, so x = lineMissed * 270 + 135
                // gives -405, -135, 135 or 405.
                pos.x = lineMissed * 270f + 135f;
                deadNote.transform.localPosition = pos;
                blinkNote = deadNote.gameObject;
                blinkNote.SetActive(true);
            } else {
                blinkNote = noteToTouch.gameObject;
            }
        }

        /// <summary>
        /// GoDead sets blinkTime to 0, so the first call toggles right away; after that, the
        /// visibility flips every 0.2 s.
        /// </summary>
        void UpdateBlink()
        {
            blinkTime -= Time.smoothDeltaTime;
            if(blinkTime < 0) {
                blinkTime = 0.2f;
                blink = !blink;
                blinkNote.SetActive(blink);
            }
        }

        DeadStatus deadStatus;

        /// <summary>
        /// Takes effect only once the blinking has ended. Play actually resumes on the next tap on
        /// noteToTouch, which clears dead and resumes the music.
        /// </summary>
        public void Continue()
        {
            if(deadStatus == DeadStatus.IDLE) {
                deadStatus = DeadStatus.REVIVED;
            }
        }

        bool missedTap;
        int lineMissed;
        float targetCamPos;
        float camMovingVel;
        float deadTime;
        float blinkTime;
        /// <summary>
        /// Height in units the deadNote sprite is currently scaled to.
        /// </summary>
        float blinkHeight = 486f;
        bool blink = true;
        GameObject blinkNote;

        void UpdateDead()
        {
            switch(deadStatus) {
            case DeadStatus.MOVING:
                {
                    Vector2 cameraPos = noteCamera.transform.localPosition;
                    cameraPos.y += camMovingVel * Time.smoothDeltaTime;
                    noteCamera.transform.localPosition = cameraPos;
                    deadTime -= Time.smoothDeltaTime;
                    UpdateBlink();
                    if(deadTime < 0) {
                        // Snaps to the exact target, because stepping by velocity times frame time
                        // can overshoot.
                        cameraPos.y = noteToTouch.Bottom - 486f + activeHeight / 2;
                        noteCamera.transform.localPosition = cameraPos;
                        deadStatus = DeadStatus.BLINKING;
                        deadTime = 2.0f;
                    }
                }
                break;
            case DeadStatus.BLINKING:
                {
                    deadTime -= Time.smoothDeltaTime;
                    UpdateBlink();
                    if(deadTime < 0) {
                        deadStatus = DeadStatus.IDLE;
                        // After blinking ends, a missed tile is left visible and the deadNote
                        // marker is hidden.
                        blinkNote.SetActive(!missedTap);
                        TryToShowContinue();
                    }
                }
                break;
            // Neither the camera nor the tiles move here, and taps are only read in this state,
            // not while MOVING or BLINKING.
            case DeadStatus.REVIVED:
                UpdateTouch();
                break;            
            }
        }
    
        /// <summary>
        /// Star 1 turns on the bubbles and the first star sprite, then hides the main sprite 4 s
        /// later. Star 2 adds snow, raises the bubbles to 40 particles, and hides the first star
        /// sprite 4 s later. Higher stars only run ShowStar.
        /// </summary>
        IEnumerator UpdateBackgroundEffect(int star)
        {
            StartCoroutine(ShowStar(star));

            if (star == 1)
            {
                particleBubble.gameObject.SetActive(true);
                particleBubble.maxParticles = 30;
                particleBubble.Play();
                sprStar1.enabled = true;
                tweenStar1.enabled = true;
                tweenStar1.PlayForward();
                yield return new WaitForSeconds(4f);
                sprMain.enabled = false;
            }
            else if (star == 2)
            {
                particleSnow.gameObject.SetActive(true);
                particleSnow.maxParticles = 20;
                particleSnow.Play();
                particleBubble.maxParticles = 40;
                sprStar2.enabled = true;
                tweenStar2.enabled = true;
                tweenStar2.PlayForward();
                yield return new WaitForSeconds(4f);
                sprStar1.enabled = false;
            }
            yield return null;
        }

        /// <summary>
        /// Shows only star[currentStar - 1] and fades it in. It fades the star out after 4 s and
        /// hides it 1 s after that, so currentStar must be between 1 and star.Count.
        /// </summary>
        IEnumerator ShowStar(int currentStar)
        {
            int newStar = currentStar - 1;

            for(int i = 0; i < star.Count; i++)
            {
                if(newStar == i)
                {
                    star[i].SetActive(true);
                    star[i].GetComponent<TweenAlpha>().PlayForward();
                }
                else
                {
                    star[i].SetActive(false);
                }
            }
            
            yield return new WaitForSeconds(4f);
            star[newStar].GetComponent<TweenAlpha>().PlayReverse();
            yield return new WaitForSeconds(1f);
            star[newStar].SetActive(false);
        }

        void TryToShowContinue()
        {
            // Allows up to three continue popups; Finish resets the counter to zero.
            if (Static.countPSContinuePopup < 3)
            {
                // Length / 3 is integer division. For example, 90 notes, 1 star and 45 tiles give
                // 30 * 2 - 45 = 15.
                scoreToNextStar = song.notes.Length / 3 * (nStars+1) - nTiles;  
                SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.PSContinuePopup, this);
                Static.countPSContinuePopup++;
            }
            else
            {
                Finish();
            }
        }

        /// <summary>
        /// Advances each tile's own animation, then removes tiles that are fully below the screen,
        /// i.e. more than their height under the camera's bottom edge. The next node is saved first
        /// so the current one can be removed safely.
        /// </summary>
        void UpdateNotes(float deltaMs)
        {
            LinkedListNode<PSNote> n = notes.First;
            while(n != null) {
                LinkedListNode<PSNote> current = n;
                n = current.Next;
                PSNote note = current.Value;
                if(note.NeedUpdate) {
                    note.UpdateActions(deltaMs);
                }
                float minY;
                Vector3 pos = noteCamera.transform.localPosition;
                minY = pos.y - activeHeight / 2 - note.Height;
                if(note.transform.localPosition.y < minY) {
                    // remove tile
                    if(note.Hold) {
                        holdNotes.Remove(note.TouchId);
                    } else if(!note.Touched) {
                        missedTap = false;
                        GoDead();
                        return;
                    }
                    notes.Remove(current);
                    note.gameObject.SetActive(false);
                    // The tile returns to the pool that matches its concrete type.
                    if(note.GetType() == typeof(PSSimpleNote)) {
                        simpleNotePool.Add((PSSimpleNote)note);
                    } else {
                        longNotePool.Add((PSLongNote)note);
                    }
                }
            }
        }

        void UpdateTouch()
        {
            if(!canTouch) {
                return;
            }
            for(int i = 0; i < Input.touchCount; i++) {
                UpdateTouch(Input.touches[i].fingerId, Input.touches[i].position, Input.touches[i].phase);
            }
        }

        /// <summary>
        /// Offsetting the tap by ±2000 on x turns the overlap area into a horizontal line through
        /// the tap, spanning every lane.
        /// </summary>
        static Vector2 DIAGON_VECTOR = new Vector2(-2000, 0);

        void CheckMiss(Vector2 origin)
        {
            // A tap counts as a miss only when the tile found on that row is noteToTouch; taps
            // level with any other tile, or with no tile, are ignored.
            Collider2D col = Physics2D.OverlapArea(origin - DIAGON_VECTOR, origin + DIAGON_VECTOR, 2048);
            if(col == null || noteToTouch != col.gameObject.GetComponent<PSNote>()) {
                return;
            }
            Vector2 pos = noteCamera.transform.worldToLocalMatrix.MultiplyPoint(origin);
            // Truncation rounds toward zero, so negative x needs a decrement to get a floor. For
            // example, x = -100 gives 0, then -1, which is the lane centred at -135, and x = 200
            // gives lane 0, centred at 135.
            lineMissed = (int)(pos.x / 270f);
            if(pos.x < 0) {
                lineMissed--;
            }
            missedTap = true;
            GoDead();
        }

        void UpdateTouch(int id, Vector2 pos, TouchPhase phase)
        {
            switch(phase) {
            case TouchPhase.Began:
                // Tests a 0.001-unit-tall box at the tap, in note-camera world space, against
                // layer mask 2048.
                Vector2 from = noteCamera.ScreenToWorldPoint(pos);
                Vector2 to = new Vector2(from.x, from.y - 0.001f);
                Collider2D col = Physics2D.OverlapArea(from, to, 2048);
                if(col == null) {
                    CheckMiss(from);
                    break;
                }
                PSNote note = col.gameObject.GetComponent<PSNote>();
                if(note == null) {
                    CheckMiss(from);
                    break;
                }
                if(note != noteToTouch) {
                    break;
                }
                if(note.Touched) {
                    break;
                }
                holdNotes[id] = note;
                note.TouchDown(id, from);
                touchEffect.OnTouchDown(bgCamera.ScreenToWorldPoint(pos));

                // Moves noteToTouch to the next live tile, or to null if this was the last listed
                // one; notes.Find walks the list from the front.
                LinkedListNode<PSNote> next = notes.Find(noteToTouch).Next;
                noteToTouch = (next == null) ? null : next.Value;

                // This is also how play resumes after OnApplicationPause and after a revive: the
                // first good tap restarts the music.
                if(paused) {
                    paused = false;
                    dead = false;
                    music_resume();
                }
                nTiles++;

                // Stars come at each third of the chart. With 90 notes, they are earned at 30, 60
                // and 90 tiles.
                if (nTiles >= song.notes.Length / 3 * (nStars + 1))
                {
                    nStars++;
                    StartCoroutine(UpdateBackgroundEffect(nStars));
                }

                break;
            case TouchPhase.Stationary:
                break;
            case TouchPhase.Moved:
                break;
            // Only a finger registered on Began scores: the tile's score is added and the label is
            // refreshed.
            default: // Ended, Cancelled
                PSNote n;
                if(holdNotes.TryGetValue(id, out n)) {
                    n.TouchUp(id);
                    touchEffect.OnTouchUp();
                    holdNotes.Remove(id);
                    score += n.score();
                    anmScoreDisplay.Play();
                    scoreLabel.text = score.ToString();
                }
                break;
            }
        }

        #region [ MUSIC ]

        /// <summary>
        /// Overwritten by Init with bpm / 60.
        /// </summary>
        private float unitsPerMs = 1.7910575f;
        private bool canTouch = true;

        /// <summary>
        /// Entry points of the native audio plugin. GoDead passes noteToTouch.Time / 1000 to
        /// music_seek.
        /// </summary>
        [DllImport("AudioPlugin", EntryPoint = "music_load_file")]
        private static extern void music_load_file(string file);
        [DllImport("AudioPlugin", EntryPoint = "music_load")]
        private static extern void music_load(byte[] data, int size);
        [DllImport("AudioPlugin", EntryPoint = "music_start")]
        private static extern void music_start();
        [DllImport("AudioPlugin", EntryPoint = "music_stop")]
        private static extern void music_stop();
        [DllImport("AudioPlugin", EntryPoint = "music_pause")]
        private static extern void music_pause();
        [DllImport("AudioPlugin", EntryPoint = "music_resume")]
        private static extern void music_resume();
        [DllImport("AudioPlugin", EntryPoint = "music_isPlaying")]
        private static extern bool music_isPlaying();
        [DllImport("AudioPlugin", EntryPoint = "music_setSpeed")]
        private static extern void music_setSpeed(float speed);
        [DllImport("AudioPlugin", EntryPoint = "music_time")]
        private static extern float music_time();
        [DllImport("AudioPlugin", EntryPoint = "music_seek")]
        private static extern void music_seek(float time);

        #endregion
    }
}
