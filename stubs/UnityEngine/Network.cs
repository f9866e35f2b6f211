// Stand-in for the Unity engine's network side: WWW and WWWForm over HttpClient (which honours
// HTTP_PROXY), and Ping sending a real ping to the address that the setting PING_ADDRESS names
// (127.0.0.1 when unset), never to the address that the code names.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine{

	public sealed class WWWForm{
		internal readonly List<(string name, string value)> fields = new List<(string, string)>();
		internal readonly List<(string name, byte[] data, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();
		public void AddField(string fieldName, string value){
			fields.Add((fieldName, value));
			}
		public void AddField(string fieldName, int i){
			fields.Add((fieldName, i.ToString()));
			}
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType){
			files.Add((fieldName, contents, fileName, mimeType));
			}
		internal HttpContent Content(){
			if(files.Count == 0){
				return new FormUrlEncodedContent(fields.ConvertAll(f => new KeyValuePair<string, string>(f.name, f.value)));
				}
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach((string name, string value) in fields){
				content.Add(new StringContent(value ?? ""), name);
				}
			foreach((string name, byte[] data, string fileName, string mimeType) in files){
				ByteArrayContent file = new ByteArrayContent(data);
				file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType);
				content.Add(file, name, fileName);
				}
			return content;
			}
		}

	public sealed class WWW : YieldInstruction{
		private static readonly HttpClient client = new HttpClient();
		private readonly Task task;
		private string textValue;
		private string errorValue;

		public WWW(string url) : this(url, null){
			}
		public WWW(string url, WWWForm form){
			task = Fetch(url, form);
			}
		private async Task Fetch(string url, WWWForm form){
			try{
				HttpResponseMessage response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, form.Content());
				textValue = await response.Content.ReadAsStringAsync();
				if(!response.IsSuccessStatusCode){
					errorValue = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			catch(Exception e){
				errorValue = e.Message;
				}
			}
		public bool isDone{get{return task.IsCompleted;}}
		public string error{get{return isDone ? errorValue : null;}}
		public string text{get{return isDone ? textValue ?? "" : "";}}
		internal override bool keepWaiting{get{return !isDone;}}
		}

	public sealed class Ping{
		private readonly Task<long> task;
		public Ping(string address){
			string target = Environment.GetEnvironmentVariable("PING_ADDRESS");
			task = Send(string.IsNullOrEmpty(target) ? "127.0.0.1" : target);
			}
		private static async Task<long> Send(string address){
			try{
				using(System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping()){
					System.Net.NetworkInformation.PingReply reply = await ping.SendPingAsync(address, 3000);
					return reply.Status == System.Net.NetworkInformation.IPStatus.Success ? reply.RoundtripTime : -1;
					}
				}
			catch(Exception){
				return -1;
				}
			}
		// As in the engine, a ping that nothing answers is never done.
		public bool isDone{get{return task.IsCompleted && task.Result >= 0;}}
		public int time{get{return isDone ? (int)task.Result : -1;}}
		}
	}
