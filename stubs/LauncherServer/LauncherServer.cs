// Stand-in for the launcher's web server (version file, images, news, patcher MD5 and download, stats).
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

public static class LauncherServer
{
	static readonly string data = Path.Combine(AppContext.BaseDirectory, "data");

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8421;
		Start(port);
		Console.WriteLine("Serving " + data + " on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(int port)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() => {
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				} catch (HttpListenerException) {
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => {
					try {
						Answer(context);
					} catch (Exception e) {
						// e.g. the launcher quit mid-request; the server goes on.
						Console.WriteLine("Answer " + context.Request.Url.AbsolutePath + ": " + e.Message);
					}
				});
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	static void Answer(HttpListenerContext context)
	{
		HttpListenerResponse response = context.Response;
		string path = context.Request.Url.AbsolutePath;
		byte[] body = null;
		if (context.Request.HttpMethod == "POST") {
			var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
			if (path == "/kspstore/dp/patcher/index.php") {
				string patcher = Path.Combine(data, "patcher", form["platID"] ?? "", form["platID"] == "win" ? "Patcher.exe" : "Patcher");
				body = Encoding.UTF8.GetBytes(File.Exists(patcher)
					? Convert.ToHexString(MD5.HashData(File.ReadAllBytes(patcher))).ToLowerInvariant()
					: "<html><body>Unknown platform</body></html>");
			} else if (path == "/kspstore/gamescripts/launcherch.php") {
				Console.WriteLine("Stats: id=" + form["id"] + " platform=" + form["platform"] + " value=" + form["value"]);
				body = Encoding.UTF8.GetBytes("OBTAINED");
			}
		} else {
			string[] parts = path.Split('/');
			string file = Path.GetFullPath(Path.Combine(data, path.TrimStart('/')));
			if (path.StartsWith("/kspstore/dp/patcher/releases/production/") && parts.Length == 8 && parts[7] == "Patcher.zip"
				&& Directory.Exists(Path.Combine(data, "patcher", parts[6]))) {
				MemoryStream zip = new MemoryStream();
				ZipFile.CreateFromDirectory(Path.Combine(data, "patcher", parts[6]), zip);
				body = zip.ToArray();
			} else if (file.StartsWith(data + Path.DirectorySeparatorChar) && File.Exists(file)) {
				body = File.ReadAllBytes(file);
			}
		}
		if (body == null) {
			response.StatusCode = 404;
			body = Encoding.UTF8.GetBytes("Not found");
		}
		response.OutputStream.Write(body, 0, body.Length);
		response.Close();
	}
}
