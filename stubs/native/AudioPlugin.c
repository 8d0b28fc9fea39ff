/* Stand-in for the device audio plugin (music player, synthesizer, note analysis). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* ---- music ---- */
static int m_loaded, m_playing, m_paused;
static float m_time, m_speed = 1.0f;

void music_load(const unsigned char *data, int size)
{
    m_loaded = 1; m_playing = 0; m_paused = 0; m_time = 0;
}

void music_load_file(const char *file)
{
    FILE *f = fopen(file, "rb");
    m_loaded = f != NULL; m_playing = 0; m_paused = 0; m_time = 0;
    if (f) fclose(f);
}

void music_start(void)
{
    if (!m_loaded) return;
    m_playing = 1; m_paused = 0; m_time = 0;
}

void music_stop(void) { m_playing = 0; m_paused = 0; m_time = 0; }
void music_pause(void) { if (m_playing) m_paused = 1; }
void music_resume(void) { m_paused = 0; }
int music_isPlaying(void) { return m_playing && !m_paused; }
void music_setSpeed(float speed) { m_speed = speed; }
float music_time(void) { return m_time; }
void music_seek(float time) { m_time = time; }

/* ---- synthesizer ---- */
static int s_loaded, s_started, s_paused;
static float s_gain = 1.0f;
static unsigned char s_on[16][128], s_program[16], s_cc[16][128];

void synth_load(const unsigned char *data, int size, int parallel) { s_loaded = 1; }

void synth_unload(void)
{
    s_loaded = 0; s_started = 0; s_paused = 0;
    memset(s_on, 0, sizeof s_on);
}

int synth_isLoading(void) { return 0; }
void synth_start(void) { if (s_loaded) { s_started = 1; s_paused = 0; } }
void synth_stop(void) { s_started = 0; s_paused = 0; memset(s_on, 0, sizeof s_on); }
void synth_pause(void) { s_paused = 1; }
void synth_resume(void) { s_paused = 0; }
void synth_noteOn(short channel, short key, short velocity) { s_on[channel & 15][key & 127] = velocity > 0; }
void synth_noteOff(short channel, short key) { s_on[channel & 15][key & 127] = 0; }
void synth_controlChange(short channel, short param1, short param2) { s_cc[channel & 15][param1 & 127] = (unsigned char)param2; }
void synth_programChange(short channel, short param) { s_program[channel & 15] = (unsigned char)param; }
void synth_setGain(float gain) { s_gain = gain; }
float synth_getGain(void) { return s_gain; }

/* ---- note analysis: a note at each rise in frame energy ----
 * note_analyze reads the file and returns; each note_analysisProgress call then analyses the next
 * slice of frames, as the device's plugin goes on in the background while the game polls. */
#define FRAME 1024
#define SLICE 16
static float a_progress;
static struct {
    unsigned char *buf;
    const unsigned char *data;
    unsigned channels, bits, rate;
    long step, samples, frames, frame, count;
    long *onset;
    double prev;
    int rising;
    char *out;
} a;

static unsigned rd16(const unsigned char *p) { return p[0] | p[1] << 8; }
static unsigned rd32(const unsigned char *p) { return rd16(p) | (unsigned)rd16(p + 2) << 16; }
static long ms_round(double v) { return (long)(v + 0.5); }

static int cmp_long(const void *a, const void *b)
{
    long x = *(const long *)a, y = *(const long *)b;
    return (x > y) - (x < y);
}

static void analysis_end(void)
{
    free(a.buf); free(a.onset); free(a.out);
    memset(&a, 0, sizeof a);
}

/* Reads a PCM WAV (8/16-bit, mono/stereo) into the analysis state. */
static int analysis_begin(const char *in, const char *out)
{
    FILE *f = fopen(in, "rb");
    if (!f) return 0;
    fseek(f, 0, SEEK_END);
    long len = ftell(f);
    fseek(f, 0, SEEK_SET);
    unsigned char *buf = malloc(len > 0 ? len : 1);
    int ok = len >= 12 && fread(buf, 1, len, f) == (size_t)len;
    fclose(f);
    if (!ok || memcmp(buf, "RIFF", 4) || memcmp(buf + 8, "WAVE", 4)) { free(buf); return 0; }

    unsigned channels = 0, rate = 0, bits = 0;
    const unsigned char *data = NULL;
    long dataLen = 0, pos = 12;
    while (pos + 8 <= len) {
        long size = rd32(buf + pos + 4), body = pos + 8;
        if (size > len - body) size = len - body;
        if (!memcmp(buf + pos, "fmt ", 4) && size >= 16 && rd16(buf + body) == 1) {
            channels = rd16(buf + body + 2); rate = rd32(buf + body + 4); bits = rd16(buf + body + 14);
        } else if (!memcmp(buf + pos, "data", 4)) {
            data = buf + body; dataLen = size;
        }
        pos = body + size + (size & 1);
    }
    if (!data || channels < 1 || channels > 2 || rate == 0 || (bits != 8 && bits != 16)) { free(buf); return 0; }

    a.buf = buf; a.data = data; a.channels = channels; a.bits = bits; a.rate = rate;
    a.step = channels * (bits / 8);
    a.samples = dataLen / a.step;
    a.frames = (a.samples + FRAME - 1) / FRAME;
    a.onset = malloc(sizeof(long) * (a.frames + 1));
    a.out = strdup(out);
    return 1;
}

/* Analyses the next slice of frames. */
static void analysis_slice(void)
{
    for (long end = a.frame + SLICE; a.frame < a.frames && a.frame < end; a.frame++) {
        double e = 0;
        long n = 0;
        for (long s = a.frame * FRAME; s < a.samples && s < (a.frame + 1) * FRAME; s++, n++) {
            const unsigned char *p = a.data + s * a.step;
            double v = 0;
            for (unsigned c = 0; c < a.channels; c++)
                v += a.bits == 16 ? (short)rd16(p + 2 * c) / 32768.0 : (p[c] - 128) / 128.0;
            v /= a.channels;
            e += v * v;
        }
        e /= n;
        /* A run of rising frames counts as one rise; the note starts at its first frame. */
        int rise = e > 1e-4 && e > 1.5 * a.prev;
        if (rise && !a.rising) a.onset[a.count++] = ms_round(a.frame * FRAME * 1000.0 / a.rate);
        a.rising = rise;
        a.prev = e;
    }
}

/* Writes "bpm" then "timeMs durationMs" lines. */
static int analysis_write(void)
{
    long count = a.count, *onset = a.onset, *gaps = malloc(sizeof(long) * (count + 1));
    long total = ms_round(a.samples * 1000.0 / a.rate);
    for (long i = 1; i < count; i++) gaps[i - 1] = onset[i] - onset[i - 1];
    long bpm100 = 12000;
    if (count >= 2) {
        qsort(gaps, count - 1, sizeof(long), cmp_long);
        long m = count - 1;
        double median = m & 1 ? gaps[m / 2] : (gaps[m / 2 - 1] + gaps[m / 2]) / 2.0;
        bpm100 = ms_round(6000000.0 / median);
    }
    free(gaps);
    FILE *o = fopen(a.out, "w");
    if (!o) return 0;
    /* Written with integers only, so the C locale's decimal point never matters. */
    fprintf(o, "%ld.%02ld\n", bpm100 / 100, bpm100 % 100);
    for (long i = 0; i < count; i++)
        fprintf(o, "%ld %ld\n", onset[i], (i + 1 < count ? onset[i + 1] : total) - onset[i]);
    fclose(o);
    return 1;
}

void note_analyze(const char *fileIn, const char *fileOut)
{
    analysis_end();
    a_progress = analysis_begin(fileIn, fileOut) ? 0.0f : -1.0f;
}

/* 0..1 while the frames are analysed, then above 1 once the file is written, below 0 on failure. */
float note_analysisProgress(void)
{
    if (!a.buf) return a_progress;
    if (a.frame < a.frames) {
        analysis_slice();
        a_progress = (float)a.frame / a.frames;
    } else {
        a_progress = analysis_write() ? 2.0f : -1.0f;
        analysis_end();
    }
    return a_progress;
}
