// Stands in for the game's web server: the settings file and the serial-code check, on 127.0.0.1.
// Start: dotnet run --project stubs/WebServer -- [port] [setting] [code ...]
//   port: default 8080. setting: the integer the settings file answers, or a file holding it (default 0).
//   code: a serial code the check accepts, or a file of codes, one a line.
// The game reaches it through http_proxy=http://127.0.0.1:PORT, so a request line may hold the whole URL:
// it is answered by its path alone. HttpListener matches such a URL's host against its prefixes and would
// need a wildcard prefix, which listens on every interface; a TCP listener on the loopback is used instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

class Program {
	static string setting = "0";
	static readonly HashSet<string> codes = new HashSet<string>();

	static void Main(string[] args) {
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		if (args.Length > 1) {
			setting = Read(args[1]).Trim();
		}
		foreach (string arg in args.Skip(2)) {
			codes.UnionWith(Read(arg).Split('\n').Select(c => c.Trim()).Where(c => c != ""));
		}
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("Listening on http://127.0.0.1:" + port + "/");
		while (true) {
			TcpClient client = listener.AcceptTcpClient();
			Task.Run(() => Serve(client));
		}
	}

	static string Read(string arg) {
		return File.Exists(arg) ? File.ReadAllText(arg) : arg;
	}

	static void Serve(TcpClient client) {
		using (client) {
			NetworkStream stream = client.GetStream();
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string[] request = reader.ReadLine().Split(' ');
			int length = 0;
			for (string header = reader.ReadLine(); header != ""; header = reader.ReadLine()) {
				if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) {
					length = int.Parse(header.Substring(15).Trim());
				}
			}
			// The form is URL-encoded, so its characters are its bytes.
			char[] body = new char[length];
			reader.ReadBlock(body, 0, length);

			string target = request[1];
			if (target.StartsWith("http://")) {
				target = target.Substring(target.IndexOf('/', 7));
			}
			string path = target.Split('?')[0];
			string status = "200 OK", answer = "";
			if (path == "/RnD/DSS/") {
				answer = setting;
			} else if (path == "/public/api/dss/check_serial_code") {
				string id = HttpUtility.ParseQueryString(new string(body))["ID"];
				answer = "{\"value\":\"" + (id != null && codes.Contains(id) ? "1" : "0") + "\"}";
			} else {
				status = "404 Not Found";
			}
			Console.WriteLine(request[0] + " " + request[1] + " -> " + status + " " + answer);

			byte[] content = Encoding.UTF8.GetBytes(answer);
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(content, 0, content.Length);
		}
	}
}
