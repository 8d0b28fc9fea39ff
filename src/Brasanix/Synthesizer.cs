/*
 * Wraps a native audio plugin's synthesizer in static methods. Load reads a song asset from
 * Resources and hands its bytes to the plugin. Start, stop, pause, resume, MIDI-style note,
 * control and program messages, and gain then pass straight through to native calls. The only
 * managed state is the byte array kept from a parallel load until FinishLoading clears it.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Brasanix
{
	public class Synthesizer
	{
		/// <summary>
		/// Keeps the last parallel-loaded song bytes referenced from managed code. Only Load with
		/// parallel true sets it, and FinishLoading clears it.
		/// </summary>
		private static byte[] data;

		[DllImport("AudioPlugin")]
		private static extern void synth_load(byte[] data, int size, bool parallel);

		[DllImport("AudioPlugin")]
		private static extern void synth_unload();

		[DllImport("AudioPlugin")]
		private static extern bool synth_isLoading();

		[DllImport("AudioPlugin")]
		private static extern void synth_start();

		[DllImport("AudioPlugin")]
		private static extern void synth_stop();

		[DllImport("AudioPlugin")]
		private static extern void synth_pause();

		[DllImport("AudioPlugin")]
		private static extern void synth_resume();

		[DllImport("AudioPlugin")]
		private static extern void synth_noteOn(short channel, short key, short velocity);

		[DllImport("AudioPlugin")]
		private static extern void synth_noteOff(short channel, short key);

		[DllImport("AudioPlugin")]
		private static extern void synth_controlChange(short channel, short param1, short param2);

		[DllImport("AudioPlugin")]
		private static extern void synth_programChange(short channel, short param);

		[DllImport("AudioPlugin")]
		private static extern void synth_setGain(float gain);

		[DllImport("AudioPlugin")]
		private static extern float synth_getGain();

		public static void Pause()
		{
			synth_pause();
		}

		public static void Resume()
		{
			synth_resume();
		}

		public static void Load(string name, bool parallel = false)
		{
			// Assets live under Resources/Audio and are read as a TextAsset's raw bytes, so name
			// is given without a file extension.
			byte[] bytes = (Resources.Load("Audio/" + name) as TextAsset).bytes;
			if (bytes != null)
			{
				synth_load(bytes, bytes.Length, parallel);
				// In parallel mode the array is stored in the static field, so it stays reachable
				// after this method returns until FinishLoading drops it.
				if (parallel)
				{
					data = bytes;
				}
			}
		}

		public static void FinishLoading()
		{
			data = null;
		}

		public static void Unload()
		{
			synth_unload();
		}

		public static bool IsLoading()
		{
			return synth_isLoading();
		}

		public static void Start()
		{
			synth_start();
		}

		public static void Stop()
		{
			// Any exception from the native stop call is caught and discarded, so Stop itself does
			// not throw.
			try
			{
				synth_stop();
			}
			catch (Exception)
			{
			}
		}

		public static void NoteOn(short channel, short key, short velocity)
		{
			synth_noteOn(channel, key, velocity);
		}

		public static void NoteOff(short channel, short key)
		{
			synth_noteOff(channel, key);
		}

		public static void ProgramChange(short channel, short param)
		{
			synth_programChange(channel, param);
		}

		public static void ControlChange(short channel, short param1, short param2)
		{
			synth_controlChange(channel, param1, param2);
		}

		public static void SetGain(float gain)
		{
			synth_setGain(gain);
		}

		public static float GetGain()
		{
			return synth_getGain();
		}
	}
}
