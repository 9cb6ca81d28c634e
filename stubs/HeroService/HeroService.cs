// Stand-in for the game's web service (not the real service): a small HttpListener program that
// holds only what the game calls. POST <root>hero stores the posted bytes under a new id and
// answers an XML document whose first node inside the root is the id; GET <root>hero/<id> answers
// the stored bytes, or 404 for an unknown id.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public sealed class HeroService
{
    readonly HttpListener listener = new HttpListener();
    readonly string folder;

    public HeroService(int port, string folder)
    {
        this.folder = folder;
        Directory.CreateDirectory(folder);
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public static void Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: HeroService <port> <storage folder>");
            Environment.Exit(2);
        }
        HeroService service = new HeroService(int.Parse(args[0]), args[1]);
        service.Start();
        Console.WriteLine("hero service on http://127.0.0.1:" + args[0] + "/, storing in " + Path.GetFullPath(args[1]));
        Task.Delay(-1).Wait();
    }

    public void Start()
    {
        listener.Start();
        Task.Run(Serve);
    }

    public void Stop() { listener.Close(); }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            try { Answer(context); }
            catch (Exception e) { Console.Error.WriteLine(e.Message); }
            finally { context.Response.Close(); }
        }
    }

    void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath.TrimEnd('/');
        HttpListenerResponse response = context.Response;
        if (context.Request.HttpMethod == "POST" && path.EndsWith("/hero"))
        {
            string id = Guid.NewGuid().ToString("N");
            using (FileStream file = File.Create(Path.Combine(folder, id)))
                context.Request.InputStream.CopyTo(file);
            Send(response, Encoding.UTF8.GetBytes("<HeroResponse><Id>" + id + "</Id></HeroResponse>"), "text/xml");
            return;
        }
        int slash = path.LastIndexOf('/');
        string requested = path.Substring(slash + 1);
        string stored = Path.Combine(folder, requested);
        if (context.Request.HttpMethod == "GET" && path.Substring(0, slash).EndsWith("/hero") && File.Exists(stored))
        {
            Send(response, File.ReadAllBytes(stored), "application/octet-stream");
            return;
        }
        response.StatusCode = 404;
    }

    static void Send(HttpListenerResponse response, byte[] body, string type)
    {
        response.ContentType = type;
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
    }
}
