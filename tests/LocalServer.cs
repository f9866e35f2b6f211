using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>A small HTTP server on 127.0.0.1 that HTTP_PROXY points at (set before the first request of the process):
/// it answers each request by the path of its address and keeps what it was sent.</summary>
public static class LocalServer{
	/// <summary>Path → answer body; a path not in it is answered 404.</summary>
	public static readonly Dictionary<string, string> answers = new Dictionary<string, string>();
	/// <summary>Path → the body that was sent to it.</summary>
	public static readonly Dictionary<string, string> received = new Dictionary<string, string>();

	static LocalServer(){
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		Task.Run(async () => {
			while(true){
				TcpClient client = await listener.AcceptTcpClientAsync();
				_ = Task.Run(() => Answer(client));
			}
		});
	}

	/// <summary>Sets the answers (the static constructor runs first, so HTTP_PROXY is set).</summary>
	public static void Answer(params (string path, string body)[] bodies){
		lock(answers){
			answers.Clear();
			received.Clear();
			foreach((string path, string body) in bodies){
				answers[path] = body;
			}
		}
	}

	private static void Answer(TcpClient client){
		using(client){
			NetworkStream stream = client.GetStream();
			List<byte> head = new List<byte>();
			while(head.Count < 4 || Encoding.ASCII.GetString(head.GetRange(head.Count - 4, 4).ToArray()) != "\r\n\r\n"){
				head.Add((byte)stream.ReadByte());
			}
			string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
			int length = 0;
			foreach(string line in lines){
				if(line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)){
					length = int.Parse(line.Substring(15).Trim());
				}
			}
			byte[] body = new byte[length];
			stream.ReadExactly(body);
			string path = new Uri(lines[0].Split(' ')[1]).AbsolutePath;
			string answer;
			lock(answers){
				received[path] = Encoding.Latin1.GetString(body);
				answers.TryGetValue(path, out answer);
			}
			byte[] content = Encoding.UTF8.GetBytes(answer ?? "not found");
			stream.Write(Encoding.ASCII.GetBytes((answer == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Type: text/xml\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n"));
			stream.Write(content);
		}
	}
}
