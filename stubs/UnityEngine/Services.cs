// Stand-in for the Unity engine (not Unity itself): screen, time, mouse input, the page and
// browser calls, logging, downloads over real HTTP and the Resources folder.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1200;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    // The left mouse button only, fed by the host; positions from the bottom-left.
    public static class Input
    {
        internal static Vector3 position;
        internal static bool held, down, up;

        public static Vector3 mousePosition { get { return position; } }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        internal static Vector2 GuiPosition { get { return new Vector2(position.x, Screen.height - position.y); } }
    }

    public static class Application
    {
        // The page's part: the host answers the calls.
        public static void ExternalCall(string functionName, params object[] args)
        {
            if (Engine.ExternalCall != null) Engine.ExternalCall(functionName, args);
        }

        // The browser's part: the address is printed.
        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Console.WriteLine("OpenURL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // Resources/<path> with any extension, under the current folder.
        public static Object Load(string path)
        {
            string folder = Path.Combine(Environment.CurrentDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(folder)) return null;
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
                if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
                    return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            return null;
        }
    }

    // Gets, or posts when given bytes, over real HTTP; error tells a failed request or an HTTP
    // error status.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> request;
        string failure;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, byte[] postData) { request = Fetch(url, postData); }

        async Task<byte[]> Fetch(string url, byte[] postData)
        {
            try
            {
                HttpResponseMessage response = postData == null ? await client.GetAsync(url) : await client.PostAsync(url, new ByteArrayContent(postData));
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                return await response.Content.ReadAsByteArrayAsync();
            }
            catch (HttpRequestException e)
            {
                Debug.Log(e.Message);
                failure = e.Message;
                return new byte[0];
            }
        }

        public bool isDone { get { return request.IsCompleted; } }
        // Null while running and after a download without error.
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone ? request.Result : new byte[0]; } }
    }
}
