// Stand-in for the Unity engine: sound, animation, input, immediate GUI, saved settings and the web.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AudioClip : Object { }
    public class Texture2D : Object { }
    public class Sprite : Object { }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>Writes a line for each call, so a run shows what would be heard.</summary>
    public class AudioSource : Behaviour
    {
        bool paused;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() => Set(true, false, "plays");
        public void Stop() => Set(false, false, "stops");
        public void Pause() => Set(false, isPlaying || paused, "pauses");
        public void UnPause() => Set(isPlaying || paused, false, "resumes");

        void Set(bool playing, bool paused, string what)
        {
            isPlaying = playing;
            this.paused = paused;
            Debug.Log($"[sound] {name} {what} {clip?.name}{(AudioListener.volume == 0 ? " (muted)" : "")}");
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Any parameter name is stored and read back here, with no animation played; Unity keeps
        /// only its controller's parameters and warns on others.
        /// </summary>
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetBool(string name, bool value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0f;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && (bool)v;
    }

    public static class Input
    {
        /// <summary>
        /// Only button 0 is ever down here, on a frame with a host tap; Unity reads the real mouse
        /// for each button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.tap != null;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum FontStyle { Normal, Bold }
    public enum TextAnchor { UpperLeft, UpperCenter }
    public class RectOffset { public int top; }
    public class GUIStyleState { public Texture2D background; public Color textColor; }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset padding = new RectOffset();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public float fixedWidth, fixedHeight;
    }

    public class GUISkin { public GUIStyle box = new GUIStyle(); }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        /// <summary>
        /// Draws nothing in this stub, where Unity draws a box with the text.
        /// </summary>
        public static void Box(Rect position, string text) { }

        /// <summary>True when this frame's tap lies inside the button.</summary>
        public static bool Button(Rect position, string text, GUIStyle style) => Host.tap is (float x, float y) &&
            x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
    }

    /// <summary>Kept in a file in Folder, so a later start sees them.</summary>
    public static class PlayerPrefs
    {
        public static string Folder = AppContext.BaseDirectory;
        static string FilePath => Path.Combine(Folder, "PlayerPrefs.txt");

        static Dictionary<string, int> Read() => !File.Exists(FilePath) ? new Dictionary<string, int>() :
            File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));

        public static int GetInt(string key) => Read().TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>Fetches an http or file URL in the background; a coroutine can wait on it.</summary>
    public class WWW : IDisposable
    {
        readonly Task<byte[]> download;

        public WWW(string url) { download = Fetch(url); }

        static async Task<byte[]> Fetch(string url)
        {
            var uri = new Uri(url);
            if (uri.IsFile) return await File.ReadAllBytesAsync(uri.LocalPath);
            using var client = new HttpClient();
            return await client.GetByteArrayAsync(uri);
        }

        public bool isDone => download.IsCompleted;

        public string error
        {
            get
            {
                ((IAsyncResult)download).AsyncWaitHandle.WaitOne();
                return download.IsFaulted ? download.Exception.InnerException.Message : null;
            }
        }

        public byte[] bytes => error == null ? download.Result : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        /// <summary>
        /// Always a new blank texture here, whatever was downloaded; Unity decodes the downloaded
        /// image.
        /// </summary>
        public Texture2D texture => new Texture2D { name = "downloaded" };
        public void Dispose() { }
    }

    public static class Application
    {
        public static string identifier = "com.example.stealth";
        /// <summary>
        /// Only logs in this stub; Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("open URL " + url);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color;
        public Sprite sprite;
    }

    public class Button : Behaviour { }
}
