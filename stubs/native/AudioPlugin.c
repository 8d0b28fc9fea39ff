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

/* ---- note analysis: a note at each rise in frame energy ---- */
#define FRAME 1024
static float a_progress;

static unsigned rd16(const unsigned char *p) { return p[0] | p[1] << 8; }
static unsigned rd32(const unsigned char *p) { return rd16(p) | (unsigned)rd16(p + 2) << 16; }
static long ms_round(double v) { return (long)(v + 0.5); }

static int cmp_long(const void *a, const void *b)
{
    long x = *(const long *)a, y = *(const long *)b;
    return (x > y) - (x < y);
}

/* Reads a PCM WAV (8/16-bit, mono/stereo) and writes "bpm" then "timeMs durationMs" lines. */
static int analyze(const char *in, const char *out)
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

    long step = channels * (bits / 8), samples = dataLen / step;
    long frames = (samples + FRAME - 1) / FRAME, count = 0;
    long *onset = malloc(sizeof(long) * (frames + 1)), *gaps = malloc(sizeof(long) * (frames + 1));
    double prev = 0;
    int rising = 0;
    for (long i = 0; i < frames; i++) {
        double e = 0;
        long n = 0;
        for (long s = i * FRAME; s < samples && s < (i + 1) * FRAME; s++, n++) {
            const unsigned char *p = data + s * step;
            double v = 0;
            for (unsigned c = 0; c < channels; c++)
                v += bits == 16 ? (short)rd16(p + 2 * c) / 32768.0 : (p[c] - 128) / 128.0;
            v /= channels;
            e += v * v;
        }
        e /= n;
        /* A run of rising frames counts as one rise; the note starts at its first frame. */
        int rise = e > 1e-4 && e > 1.5 * prev;
        if (rise && !rising) onset[count++] = ms_round(i * FRAME * 1000.0 / rate);
        rising = rise;
        prev = e;
        a_progress = (float)(i + 1) / frames;
    }
    long total = ms_round(samples * 1000.0 / rate);
    for (long i = 1; i < count; i++) gaps[i - 1] = onset[i] - onset[i - 1];
    long bpm100 = 12000;
    if (count >= 2) {
        qsort(gaps, count - 1, sizeof(long), cmp_long);
        long m = count - 1;
        double median = m & 1 ? gaps[m / 2] : (gaps[m / 2 - 1] + gaps[m / 2]) / 2.0;
        bpm100 = ms_round(6000000.0 / median);
    }
    FILE *o = fopen(out, "w");
    if (o) {
        /* Written with integers only, so the C locale's decimal point never matters. */
        fprintf(o, "%ld.%02ld\n", bpm100 / 100, bpm100 % 100);
        for (long i = 0; i < count; i++)
            fprintf(o, "%ld %ld\n", onset[i], (i + 1 < count ? onset[i + 1] : total) - onset[i]);
        fclose(o);
    }
    free(onset); free(gaps); free(buf);
    return o != NULL;
}

void note_analyze(const char *fileIn, const char *fileOut)
{
    a_progress = 0;
    a_progress = analyze(fileIn, fileOut) ? 2.0f : -1.0f;
}

float note_analysisProgress(void) { return a_progress; }
