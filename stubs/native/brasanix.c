/* Stand-in for the device audio plugin's sound pool (brasanix). */
static int maxPlayers, initialised, loaded, paused, plays;

void brasanix_initAndroidAudio(int players) { maxPlayers = players; initialised = 1; }

void brasanix_shutdownAndroidAudio(void)
{
    maxPlayers = 0; initialised = 0; loaded = 0; paused = 0; plays = 0;
}

int brasanix_playAudio(int id, float volume)
{
    if (!loaded || paused) return 0;
    plays++;
    return 1;
}

int brasanix_onPause(void) { paused = 1; return 1; }
int brasanix_onResume(void) { paused = 0; return 1; }
int brasanix_audioPoolLoaded(void) { return loaded; }
void brasanix_loadPackedMp3sMono(const unsigned char *data, int size, int multithread) { loaded = 1; }
void brasanix_loadPackedOggsMono(const unsigned char *data, int size, int multithread) { loaded = 1; }
int brasanix_nativeAudioSampleRate(void) { return 44100; }
