// Stand-in for the game's server hosts: the announce service and the Midavik API (JSON over HTTP under /_ah/api/midavik/v1/) and the pack storage (files under /Content/).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MidavikServer
{
	/// <summary>
	///     An HTTP server on this machine that answers the Midavik calls (<see cref="MidavikApi"/>) at
	///     <c>{prefix}_ah/api/midavik/v1/{rest path}</c> and hands out the files of a content folder at <c>{prefix}Content/...</c>.
	/// </summary>
	public sealed class GameServer
	{
		public const string ApiPath = "/_ah/api/midavik/v1/";
		public const string ContentPath = "/Content/";

		private readonly MidavikApi _Api;
		private readonly string _ContentRoot;
		private HttpListener _Listener;
		private Thread _Thread;

		/// <param name="contentRoot">The folder that holds the <c>Content</c> folder the packs are fetched from; null or absent serves no files.</param>
		/// <param name="dataFile">The game data file; by default MidavikData.json beside this assembly.</param>
		public GameServer(string contentRoot = null, string dataFile = null)
		{
			_Api = new MidavikApi(GameData.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "MidavikData.json")));
			_ContentRoot = string.IsNullOrEmpty(contentRoot) ? null : Path.TrimEndingDirectorySeparator(Path.GetFullPath(contentRoot));
		}

		/// <summary>The port the server listens on.</summary>
		public int Port { get; private set; }

		/// <summary>Starts listening on a prefix such as http://127.0.0.1:8085/ (the host must be 127.0.0.1).</summary>
		public void Start(string prefix)
		{
			Uri uri = new Uri(prefix);
			if (uri.Host != "127.0.0.1")
			{
				throw new ArgumentException("The server binds only to 127.0.0.1", nameof(prefix));
			}
			Port = uri.Port;
			_Listener = new HttpListener();
			_Listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
			_Listener.Start();
			_Thread = new Thread(Listen) { IsBackground = true, Name = "MidavikServer" };
			_Thread.Start();
		}

		public void Stop()
		{
			_Listener?.Close();
			_Thread?.Join();
			_Listener = null;
			_Thread = null;
		}

		private void Listen()
		{
			HttpListener listener = _Listener;
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				Answer(context);
			}
		}

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			int status = 200;
			string contentType = "application/json; charset=utf-8";
			byte[] body;
			try
			{
				if (path.StartsWith(ApiPath, StringComparison.Ordinal))
				{
					NameValueCollection query = new NameValueCollection(request.QueryString) { ["Body"] = Body(request) };
					JToken answer = _Api.Call(request.HttpMethod, path.Substring(ApiPath.Length), query);
					status = answer == null ? 404 : 200;
					body = Encoding.UTF8.GetBytes((answer ?? new JObject { ["error"] = "no such call" }).ToString(Formatting.None));
				}
				else if (path.StartsWith(ContentPath, StringComparison.Ordinal) && request.HttpMethod == "GET" && ContentFile(path) is string file)
				{
					contentType = "application/octet-stream";
					body = File.ReadAllBytes(file);
				}
				else
				{
					status = 404;
					contentType = "text/plain";
					body = Encoding.UTF8.GetBytes("not found");
				}
			}
			catch (Exception e)
			{
				status = e is KeyNotFoundException ? 404 : 500;
				body = Encoding.UTF8.GetBytes(new JObject { ["error"] = e.Message }.ToString(Formatting.None));
			}
			Console.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery} -> {status}");
			try
			{
				context.Response.StatusCode = status;
				context.Response.ContentType = contentType;
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
				context.Response.Abort();
			}
		}

		/// <summary>The request's body as text (the client gzips what it posts), or null when it has none.</summary>
		private static string Body(HttpListenerRequest request)
		{
			if (!request.HasEntityBody)
			{
				return null;
			}
			Stream body = request.Headers["Content-Encoding"] == "gzip" ? new GZipStream(request.InputStream, CompressionMode.Decompress) : request.InputStream;
			using (StreamReader reader = new StreamReader(body, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>The file of the content folder a /Content/... path names, or null when there is none.</summary>
		private string ContentFile(string path)
		{
			if (_ContentRoot == null)
			{
				return null;
			}
			string file = Path.GetFullPath(Path.Combine(_ContentRoot, Uri.UnescapeDataString(path).TrimStart('/')));
			return file.StartsWith(_ContentRoot + Path.DirectorySeparatorChar, StringComparison.Ordinal) && File.Exists(file) ? file : null;
		}
	}
}
