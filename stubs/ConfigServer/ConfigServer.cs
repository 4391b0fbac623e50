// Stand-in for the game's ad config server: answers POST /advertisA.json, whose form names the
// game (gameId=<id>&table=5), with {"resultCode":1,"data":<the folder's <id>.json>}, and with
// {"resultCode":0} for a game it has no file for.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public sealed class ConfigServer : IDisposable
{
    private readonly HttpListener _listener = new HttpListener();
    private readonly string _folder;

    public ConfigServer(int port, string folder)
    {
        _folder = folder;
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        _listener.Start();
        Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (HttpListenerException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            Answer(context);
        }
    }

    private void Answer(HttpListenerContext context)
    {
        var response = context.Response;
        if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/advertisA.json")
        {
            response.StatusCode = 404;
            response.Close();
            return;
        }
        string form;
        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
        {
            form = reader.ReadToEnd();
        }
        var gameId = HttpUtility.ParseQueryString(form)["gameId"];
        var file = Path.Combine(_folder, gameId + ".json");
        var found = gameId != null && File.Exists(file);
        var answer = found ? "{\"resultCode\":1,\"data\":" + File.ReadAllText(file) + "}" : "{\"resultCode\":0}";
        Console.WriteLine("POST /advertisA.json gameId=" + gameId + (found ? " answered" : " unknown"));
        var bytes = Encoding.UTF8.GetBytes(answer);
        response.ContentType = "application/json";
        response.OutputStream.Write(bytes, 0, bytes.Length);
        response.Close();
    }

    public void Dispose()
    {
        _listener.Close();
    }
}
