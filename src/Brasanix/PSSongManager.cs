using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Brasanix
{
    /// <summary>
    /// Reads songs' note files and keeps the list of imported songs. A note file is text: the bpm
    /// on the first line, then one "timeMs durationMs" line a note.
    /// </summary>
    public class PSSongManager : Singleton<PSSongManager>
    {
        const string SONGS_KEY = "PSImportedSongs";

        public static string NoteFile(string title)
        {
            return Path.Combine(Application.persistentDataPath, title + ".notes");
        }

        public List<LocalSong> Songs
        {
            get { return JsonConvert.DeserializeObject<List<LocalSong>>(PlayerPrefs.GetString(SONGS_KEY, "[]")); }
        }

        public void AddSong(LocalSong song)
        {
            List<LocalSong> songs = Songs;
            songs.Add(song);
            PlayerPrefs.SetString(SONGS_KEY, JsonConvert.SerializeObject(songs));
            PlayerPrefs.Save();
        }

        public PSSong LoadSong(PSSongInfo songInfo)
        {
            // Imported songs were analysed into the app's data folder; bundled ones ship in
            // Resources/Songs under their title.
            string text;
            if(songInfo.imported) {
                text = File.ReadAllText(NoteFile(songInfo.title));
            } else {
                text = (Resources.Load("Songs/" + songInfo.title) as TextAsset).text;
            }
            string[] lines = text.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            PSSong song = new PSSong();
            song.bpm = float.Parse(lines[0].Trim(), CultureInfo.InvariantCulture);
            List<PSSong.Note> notes = new List<PSSong.Note>();
            for(int i = 1; i < lines.Length; i++) {
                string[] parts = lines[i].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if(parts.Length < 2) {
                    continue;
                }
                PSSong.Note note = new PSSong.Note();
                note.timeMs = float.Parse(parts[0], CultureInfo.InvariantCulture);
                note.durationMs = float.Parse(parts[1], CultureInfo.InvariantCulture);
                notes.Add(note);
            }
            song.notes = notes.ToArray();
            return song;
        }
    }
}
