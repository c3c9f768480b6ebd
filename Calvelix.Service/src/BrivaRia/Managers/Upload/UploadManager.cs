/*
 * Posts a multipart form to a fixed diagnostics endpoint and returns the id from its JSON reply.
 * Each instance keeps one HttpClient, with the user agent set once in the constructor and reused
 * for every upload. SendAttachment opens the file through UnsafeCreateStream, builds and posts the
 * form, checks the status, and reads the reply through DeserializeAsync.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NLog;
using BrivaRia.Models;

namespace BrivaRia.Managers.Upload
{
	public class UploadManager
	{
		private static readonly JsonSerializer serializer = JsonSerializer.CreateDefault();
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private readonly HttpClient httpClient;

		public UploadManager(string userAgent)
		{
			httpClient = new HttpClient();
			// ParseAdd throws FormatException on a malformed user agent, so construction fails.
			httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
		}

		public async Task<string> SendAttachment(
			string attachment,
			string fileName,
			string email,
			string description,
			string tag,
			string userId = "")
		{
			using (var form = new MultipartFormDataContent())
			using (var attachmentStream = UnsafeCreateStream(attachment))
			{
				form.Add(new StringContent(email), "email");
				form.Add(new StringContent(tag), "details");

				// When the file can't be opened the stream is null, and the form is sent without
				// an attachment.
				if (attachmentStream != null)
					form.Add(new StreamContent(attachmentStream), "attachment", fileName);
				// userId and description are added only when non-empty, while email and tag are
				// always sent.
				if (!string.IsNullOrEmpty(userId))
					form.Add(new StringContent(userId), "userId");
				if (!string.IsNullOrEmpty(description))
					form.Add(new StringContent(description), "tag");

				var response = await httpClient.PostAsync("https://diagnostics.example/api/v1/diagnostics", form);
				// A non-success status throws HttpRequestException before the body is read.
				response.EnsureSuccessStatusCode();
				var diagnosticResponse = await DeserializeAsync<DiagnosticsResponse>(response.Content);

				Logger.Info("Diagnostics was uploaded");
				// A null or empty Id is returned as string.Empty.
				return string.IsNullOrEmpty(diagnosticResponse.Id) ? string.Empty : diagnosticResponse.Id;
			}
		}

		static FileStream UnsafeCreateStream(string path)
		{
			try
			{
				// Any exception while opening is logged and turned into null instead of being
				// thrown.
				return new FileStream(path, FileMode.Open, FileAccess.Read);
			}
			catch (Exception e)
			{
				Logger.Error(e);
				return null;
			}
		}

		static async Task<T> DeserializeAsync<T>(HttpContent content)
		{
			var stream = await content.ReadAsStreamAsync();
			// Deserialization runs on the thread pool, and disposing the readers also closes the
			// response stream.
			return await Task.Run(() =>
			{
				using (var streamReader = new StreamReader(stream))
				using (var jsonReader = new JsonTextReader(streamReader))
					return serializer.Deserialize<T>(jsonReader);
			});
		}
	}
}
