namespace Brasanix
{
    /// <summary>
    /// The piano keys' sound pool, played through the native pool of AndroidNativeAudio.
    /// </summary>
    public static class SoundPool
    {
        const int MAX_PLAYERS = 8;

        private static byte[] data;
        private static bool loading;

        public static void Load(bool parallel)
        {
            byte[] buffer = AndroidNativeAudio.Initialize(MAX_PLAYERS);
            loading = true;
            // As for the synthesizer, a parallel load keeps the pack referenced until
            // FinishLoading, while the plugin may still read it.
            if(parallel) {
                data = buffer;
            }
        }

        public static void Unload()
        {
            loading = false;
            AndroidNativeAudio.Shutdown();
        }

        public static bool IsLoading()
        {
            return loading && !AndroidNativeAudio.AudioPoolLoaded();
        }

        public static void FinishLoading()
        {
            data = null;
        }

        public static void Play(int id, float volume)
        {
            AndroidNativeAudio.Play(id, volume);
        }

        public static void Pause()
        {
            AndroidNativeAudio.OnApplicationPause();
        }

        public static void Resume()
        {
            AndroidNativeAudio.OnApplicationResume();
        }
    }
}
