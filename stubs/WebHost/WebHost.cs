// Stand-in for the web server (xsp4 or IIS) that serves the WebForms sites of this suite. Debian's xsp4 4.2 cannot
// start with Mono 6.8 (TypeLoadException in Mono.Security), so this small host runs Mono's own System.Web through
// System.Web.Hosting.ApplicationHost in the site's folder and takes requests with HttpListener on 127.0.0.1.
// It only passes requests and responses through (GET and POST, multipart posts included, status, headers, binary
// bodies, static files); pages, handlers and errors are all System.Web's.
//   mono WebHost.exe <port> [site folder, default: current folder]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
	public static class Program
	{
		static string site;
		static Host host;

		public static int Main(string[] args)
		{
			int port;
			if (args.Length < 1 || !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: mono WebHost.exe <port> [site folder]");
				return 1;
			}
			site = Path.GetFullPath(args.Length > 1 ? args[1] : ".");
			// ApplicationHost creates the Host inside the site's AppDomain, which loads assemblies from the site's bin/.
			string self = typeof(Host).Assembly.Location;
			string copy = Path.Combine(site, "bin", Path.GetFileName(self));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			if (!File.Exists(copy) || File.GetLastWriteTimeUtc(copy) != File.GetLastWriteTimeUtc(self))
				File.Copy(self, copy, true);
			host = CreateHost(port);

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("Serving " + site + " at http://127.0.0.1:" + port + "/");
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				ThreadPool.QueueUserWorkItem(delegate { Serve(context, port); });
			}
		}

		static Host CreateHost(int port)
		{
			Host h = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", site);
			h.Port = port;
			return h;
		}

		static void Serve(HttpListenerContext context, int port)
		{
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			try
			{
				byte[] body = new byte[0];
				if (request.HasEntityBody)
				{
					MemoryStream input = new MemoryStream();
					request.InputStream.CopyTo(input);
					body = input.ToArray();
				}
				string[] headers = new string[request.Headers.Count * 2];
				for (int i = 0; i < request.Headers.Count; i++)
				{
					headers[2 * i] = request.Headers.GetKey(i);
					headers[2 * i + 1] = request.Headers.Get(i);
				}
				string path = request.Url.AbsolutePath;
				if (path.EndsWith("/"))
					path += "Default.aspx";
				string query = request.Url.Query.TrimStart('?');
				Reply reply;
				try
				{
					reply = host.Process(request.HttpMethod, path, query, headers, body);
				}
				catch (AppDomainUnloadedException)
				{
					// System.Web unloads the site's domain when its bin/ or web.config changes: start it again.
					host = CreateHost(port);
					reply = host.Process(request.HttpMethod, path, query, headers, body);
				}
				response.StatusCode = reply.Status;
				response.StatusDescription = reply.StatusText;
				for (int i = 0; i < reply.Headers.Count; i += 2)
				{
					string name = reply.Headers[i], value = reply.Headers[i + 1];
					if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
						response.ContentType = value;
					else if (!name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)
						&& !name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
						&& !name.Equals("Connection", StringComparison.OrdinalIgnoreCase))
						response.AppendHeader(name, value);
				}
				response.ContentLength64 = reply.Body.Length;
				response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(request.Url + ": " + e);
				response.StatusCode = 500;
			}
			finally
			{
				response.Close();
			}
		}
	}

	/// <summary>A response carried back from the site's AppDomain.</summary>
	[Serializable]
	public class Reply
	{
		public int Status = 200;
		public string StatusText = "OK";
		public List<string> Headers = new List<string>();
		public byte[] Body;
	}

	/// <summary>Lives in the site's AppDomain and runs each request through HttpRuntime.</summary>
	public class Host : MarshalByRefObject
	{
		public int Port;

		// The default lease would drop the host after minutes without a call.
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public Reply Process(string verb, string path, string query, string[] headers, byte[] body)
		{
			Worker worker = new Worker(verb, path.TrimStart('/'), query, headers, body, Port);
			HttpRuntime.ProcessRequest(worker);
			// HttpRuntime may finish the request on another thread; EndOfRequest signals the end.
			worker.Done.WaitOne();
			worker.Reply.Body = worker.Output.ToArray();
			return worker.Reply;
		}
	}

	/// <summary>The request as HttpRuntime reads it, and the response it writes.</summary>
	class Worker : SimpleWorkerRequest
	{
		readonly string verb;
		readonly string page;
		readonly string query;
		readonly string[] headers;
		readonly byte[] body;
		readonly int port;
		internal readonly Reply Reply = new Reply();
		internal readonly MemoryStream Output = new MemoryStream();
		internal readonly ManualResetEvent Done = new ManualResetEvent(false);

		public Worker(string verb, string page, string query, string[] headers, byte[] body, int port)
			: base(page, query, TextWriter.Null)
		{
			this.verb = verb;
			this.page = page;
			this.query = query;
			this.headers = headers;
			this.body = body;
			this.port = port;
		}

		public override string GetHttpVerbName()
		{
			return verb;
		}

		// SimpleWorkerRequest takes all after the page's first folder as path info: a file in a sub-folder
		// (/uploads/a.txt) is the file's path here, with no path info.
		public override string GetUriPath()
		{
			return "/" + page;
		}

		public override string GetFilePath()
		{
			return "/" + page;
		}

		public override string GetPathInfo()
		{
			return "";
		}

		public override string GetFilePathTranslated()
		{
			return Path.Combine(GetAppPathTranslated(), page.Replace('/', Path.DirectorySeparatorChar));
		}

		public override string GetRawUrl()
		{
			return "/" + page + (query.Length > 0 ? "?" + query : "");
		}

		public override int GetLocalPort()
		{
			return port;
		}

		public override string GetKnownRequestHeader(int index)
		{
			return GetUnknownRequestHeader(GetKnownRequestHeaderName(index));
		}

		public override string GetUnknownRequestHeader(string name)
		{
			for (int i = 0; i < headers.Length; i += 2)
				if (string.Equals(headers[i], name, StringComparison.OrdinalIgnoreCase))
					return headers[i + 1];
			return null;
		}

		public override string[][] GetUnknownRequestHeaders()
		{
			List<string[]> unknown = new List<string[]>();
			for (int i = 0; i < headers.Length; i += 2)
				if (GetKnownRequestHeaderIndex(headers[i]) < 0)
					unknown.Add(new string[] { headers[i], headers[i + 1] });
			return unknown.ToArray();
		}

		public override byte[] GetPreloadedEntityBody()
		{
			return body;
		}

		public override bool IsEntireEntityBodyIsPreloaded()
		{
			return true;
		}

		public override void SendStatus(int statusCode, string statusDescription)
		{
			Reply.Status = statusCode;
			Reply.StatusText = statusDescription;
		}

		public override void SendKnownResponseHeader(int index, string value)
		{
			SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
		}

		public override void SendUnknownResponseHeader(string name, string value)
		{
			Reply.Headers.Add(name);
			Reply.Headers.Add(value);
		}

		public override void SendResponseFromMemory(byte[] data, int length)
		{
			Output.Write(data, 0, length);
		}

		// Static files (System.Web's StaticFileHandler transmits them from disk).
		public override void SendResponseFromFile(string filename, long offset, long length)
		{
			using (FileStream file = File.OpenRead(filename))
			{
				file.Seek(offset, SeekOrigin.Begin);
				byte[] buffer = new byte[81920];
				int read;
				while (length > 0 && (read = file.Read(buffer, 0, (int)Math.Min(buffer.Length, length))) > 0)
				{
					Output.Write(buffer, 0, read);
					length -= read;
				}
			}
		}

		public override void EndOfRequest()
		{
			Done.Set();
		}
	}
}
