/*
 * Uploads a diagnostics archive to a domain's diagnostics endpoint as a multipart form and returns
 * the id from the JSON reply. Each instance owns its own HttpClient, which carries the given
 * User-Agent header. A reply with a non-success status surfaces as HttpRequestException.
 */
using Newtonsoft.Json;
using NLog;
using BrivaRia.Models;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace BrivaRia.Managers.Upload;

public class UploadManager
{
    private static readonly JsonSerializer _jsonSerializer = JsonSerializer.CreateDefault();
    private readonly HttpClient _httpClient;
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public UploadManager(string userAgent)
    {
        _httpClient = new HttpClient();
        _httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
    }

    /// <returns>Proposal id</returns>
    /// <exception cref="HttpRequestException">If the upload request fails</exception>
    public async Task<string> SendAttachment(string attachment, string fileName, string email, string description,
        string tag, string domainName, string userId = "")
    {
        using var form = new MultipartFormDataContent();

        // If the archive cannot be opened, the error is logged and the form is sent without a file
        // part.
        await using var diagnosticsStream = DiagnosticsFileStream(attachment);

        form.Add(new StringContent(email), "email");
        form.Add(new StringContent(tag), "tag");

        if (diagnosticsStream != null)
        {
            form.Add(new StreamContent(diagnosticsStream), "file", fileName);
        }

        // Optional fields are left out entirely when they are null or empty, rather than sent as
        // empty strings.
        if (!string.IsNullOrEmpty(userId))
        {
            form.Add(new StringContent(userId), "userId");
        }

        if (!string.IsNullOrEmpty(description))
        {
            form.Add(new StringContent(description), "description");
        }

        // The host is the given domain with api. prefixed to it.
        var diagnosticsApiUrl = $"https://api.{domainName}/latest/proposal/diagnostics";

        var response = await _httpClient.PostAsync(diagnosticsApiUrl, form);
        // Throws HttpRequestException on any non-2xx status, before the body is read.
        response.EnsureSuccessStatusCode();

        var responseModel = await ReadAsJsonAsync<DiagnosticsResponse>(response.Content);

        _logger.Info("Upload successful");

        // A missing or empty id becomes an empty string rather than null.
        return string.IsNullOrEmpty(responseModel.Id) ? string.Empty : responseModel.Id;
    }

    private static FileStream? DiagnosticsFileStream(string attachment)
    {
        try
        {
            return new FileStream(attachment, FileMode.Open, FileAccess.Read);
        }
        catch (Exception e)
        {
            _logger.Error(e);
            return null;
        }
    }

    private static async Task<T> ReadAsJsonAsync<T>(HttpContent content)
    {
        var stream = await content.ReadAsStreamAsync();

        // Deserialization runs on a thread-pool thread, and the readers are disposed there once
        // the object is built.
        return await Task.Run(() =>
        {
            using var streamReader = new StreamReader(stream);
            using var jsonReader = new JsonTextReader(streamReader);

            return _jsonSerializer.Deserialize<T>(jsonReader);
        });
    }
}
