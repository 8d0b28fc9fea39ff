/*
 * Wraps a native audio library for Android through P/Invoke. Initialize must run first: it sets up
 * the native player pool, picks the packed piano-key MP3 asset that matches the device sample
 * rate, and hands its bytes to the native loader. The remaining static methods pass pause, resume,
 * play and shutdown calls straight through and ignore the native bool results.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class AndroidNativeAudio
{
    
    [DllImport("brasanix")]
    private static extern void brasanix_initAndroidAudio(int maxPlayers);
    [DllImport("brasanix")]
    private static extern void brasanix_shutdownAndroidAudio();
    [DllImport("brasanix")]
    private static extern bool brasanix_playAudio(int id, float volume);
    [DllImport("brasanix")]
    private static extern bool brasanix_onPause();
    [DllImport("brasanix")]
    private static extern bool brasanix_onResume();
    [DllImport("brasanix")]
    private static extern bool brasanix_audioPoolLoaded();
    [DllImport("brasanix")]
    private static extern void brasanix_loadPackedMp3sMono(byte[] data, int size, bool multithread);
    [DllImport("brasanix")]
    private static extern void brasanix_loadPackedOggsMono(byte[] data, int size, bool multithread);
    [DllImport("brasanix")]
    private static extern int brasanix_nativeAudioSampleRate();

    public static byte[] Initialize(int maxPlayers)
    {
        brasanix_initAndroidAudio(maxPlayers);
        // The device output rate decides which prebuilt asset is loaded, and it is also sent to
        // analytics.
        int sampleRate = brasanix_nativeAudioSampleRate();
        Evvezo.Utils.AnalyticsHelper.Instance.LogDeviceInfo(sampleRate);
        // Only an exact 48000 picks the 48 kHz asset. For example, 44100 or 96000 both pick
        // "_44100Hz".
        string suffix = sampleRate != 48000 ? "_44100Hz" : "_48000Hz";
        // If the resource is missing or is not a TextAsset, the cast gives null and reading bytes
        // throws.
        var buffer = (Resources.Load("Audio/PianoKeysMp3" + suffix) as TextAsset).bytes;
        // The false argument asks for a single-threaded load. The same buffer is returned to the
        // caller.
        brasanix_loadPackedMp3sMono(buffer, buffer.Length, false);
        return buffer;
    }

    public static void Shutdown()
    {
        brasanix_shutdownAndroidAudio();
    }

    public static bool AudioPoolLoaded()
    {
        return brasanix_audioPoolLoaded();
    }

    public static void OnApplicationPause()
    {
        brasanix_onPause();
    }

    public static void OnApplicationResume()
    {
        brasanix_onResume();
    }

    public static void Play(int id, float volume)
    {
        brasanix_playAudio(id, volume);
    }
}
