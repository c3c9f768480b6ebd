using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Calvelix.Communication.Internal.Client.NamedPipes.Authentication;
using Calvelix.Communication.Internal.Client.NamedPipes.Providers;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Server.Authentication;
using Calvelix.Communication.Internal.Server.NamedPipes.Authentication;
using Calvelix.Communication.Internal.Server.NamedPipes.Options;
using Calvelix.Communication.Internal.Server.SignalR.Contracts;
using Calvelix.Communication.Internal.Server.SignalR.Executers;
using Calvelix.Communication.Internal.Server.SignalR.Extensions;
using Calvelix.Communication.Internal.Server.SignalR.Models;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.ServiceState;
using Calvelix.Utilities.Security.InterprocessSecurity;
using Calvelix.Utilities.SystemProcesses;
using ClientConnectionOptions = Calvelix.Communication.Internal.Client.SignalR.Options.ConnectionOptions;
using ClientNamedPipeAuthenticationOptions = Calvelix.Communication.Internal.Client.NamedPipes.Options.NamedPipeAuthenticationOptions;

namespace Calvelix.Communication.Internal.Server.Tests;

/// <summary>
/// A client of 003 against a host on 127.0.0.1 that serves a logical hub through this project. The
/// pipe client is not a trusted, signed process, so it gets anonymous rights only.
/// </summary>
public class InternalHubTests : IClassFixture<InternalHubTests.Host>
{
    private readonly Host _host;

    public InternalHubTests(Host host)
    {
        _host = host;
    }

    [Fact]
    public async Task Client_passes_the_pipe_handshake_and_calls_a_logical_hub_by_name()
    {
        await using var connection = await _host.Connect(new ClientConnectionAuthenticator());

        // 2 + 3 + 10 = 15. The record and the int both travel through the decryption JSON protocol
        // to Add.
        var sum = await connection.GetHubProxy(nameof(CalculatorHub))
            .Invoke<int>(nameof(CalculatorHub.Add), [new Numbers(2, 3), 10], CancellationToken.None);

        Assert.Equal(15, sum);
    }

    [Fact]
    public async Task Call_with_a_wrong_token_is_refused()
    {
        // The handshake succeeds and only the token differs, so the refusal comes at the call, not
        // at Connect.
        await using var connection = await _host.Connect(new WrongTokenAuthenticator());

        var error = await Assert.ThrowsAsync<HubException>(() => connection.GetHubProxy(nameof(CalculatorHub))
            .Invoke<int>(nameof(CalculatorHub.Add), [new Numbers(2, 3), 10], CancellationToken.None));

        Assert.Contains("Unauthorized", error.Message);
    }

    [Fact]
    public async Task Untrusted_client_may_call_only_public_methods()
    {
        await using var connection = await _host.Connect(new ClientConnectionAuthenticator());

        // Subtract lacks [SignalRHub(IsPublic = true)], so the anonymous rights of this client do
        // not cover it, while Add on the same hub is allowed.
        var error = await Assert.ThrowsAsync<HubException>(() => connection.GetHubProxy(nameof(CalculatorHub))
            .Invoke<int>(nameof(CalculatorHub.Subtract), [5, 3], CancellationToken.None));

        Assert.Contains("Unauthorized", error.Message);
    }

    public class Host : IAsyncLifetime
    {
        /// <summary>
        /// A fresh pipe name per fixture keeps concurrent runs from meeting on one pipe.
        /// </summary>
        private readonly string _pipeName = "calvelix-tests-" + Guid.NewGuid().ToString("N");
        private WebApplication _app;
        private string _url;

        public async Task InitializeAsync()
        {
            var builder = WebApplication.CreateBuilder();
            // Port 0 lets the OS pick a free port; the bound address is read back from Urls after
            // start.
            builder.WebHost.UseUrls("http://127.0.0.1:0");

            builder.Services.AddSingleton<IAuthenticationService, AuthenticationService>();
            builder.Services.AddSingleton(new NamedPipeAuthenticationOptions(_pipeName));
            builder.Services.AddSingleton<INamedPipeAuthenticator, NamedPipeAuthenticator>();
            // The validator and path provider below make the connecting process look unsigned, so
            // the certificate-based provider grants no signed rights.
            builder.Services.AddSingleton<INamedPipeAuthorizationProvider, ByCertificateNamedPipeAuthorizationProvider>();
            builder.Services.AddSingleton<ICertificateValidator, UnsignedFileValidator>();
            builder.Services.AddSingleton<IProcessPathProvider, UnsignedProcessPathProvider>();
            builder.Services.AddSingleton<IAuthenticationNotifier, EmptyAuthenticationNotifier>();
            // Detailed errors carry the server's exception message into the HubException, which
            // the tests match on "Unauthorized".
            builder.Services.AddSignalR(o => o.EnableDetailedErrors = true).AddDecryptionJsonProtocol();
            // CalculatorHub is not a SignalR hub. It is registered by name, and calls reach it
            // only through MainHub and the method executer.
            builder.Services.AddHubs(r => r.AddHub<CalculatorHub>(nameof(CalculatorHub)));

            _app = builder.Build();
            _app.MapHub<MainHub>("/main");
            await _app.StartAsync();

            // Single relies on the one UseUrls entry yielding exactly one bound address.
            _url = _app.Urls.Single() + "/main";
            // The client's handshake goes over this pipe, so it must be listening before any
            // Connect.
            _app.Services.GetRequiredService<INamedPipeAuthenticator>().Start();
        }

        public async Task<ServiceHubConnection> Connect(IClientConnectionAuthenticator authenticator)
        {
            var connection = new ServiceHubConnection(
                new ClientConnectionOptions(_url),
                new InstanceAuthOptionsProvider(_pipeName, TimeSpan.FromSeconds(10)),
                authenticator);

            await connection.Connect();
            return connection;
        }

        /// <summary>
        /// Disposing the host's services also stops the pipe authenticator.
        /// </summary>
        public async Task DisposeAsync()
        {
            await _app.DisposeAsync();
        }
    }

    public class MainHub(IHubMethodExecuter hubMethodExecuter) : Hub
    {
        /// <summary>
        /// Every client call arrives through one of these two methods; the executer dispatches the
        /// payload to the registered logical hub.
        /// </summary>
        public Task Invoke(InvocationPayload payload) => hubMethodExecuter.Invoke(payload);

        public Task<object> InvokeWithReturn(InvocationPayload payload) => hubMethodExecuter.InvokeWithReturn(payload);
    }

    public record Numbers(int A, int B);

    public class CalculatorHub
    {
        [SignalRHub(IsPublic = true)]
        public Task<int> Add(Numbers numbers, int offset) => Task.FromResult(numbers.A + numbers.B + offset);

        public Task<int> Subtract(int a, int b) => Task.FromResult(a - b);
    }

    /// <summary>
    /// Passes the real handshake and then presents another token than the one it was given.
    /// </summary>
    private class WrongTokenAuthenticator : IClientConnectionAuthenticator
    {
        private readonly ClientConnectionAuthenticator _authenticator = new();

        public (IConnectionEncrypter ClientEncrypter, string AuthenticationToken) Authenticate(
            ClientNamedPipeAuthenticationOptions options, IProgress<ServiceConnectionState> progress, bool isRecovery)
        {
            var (encrypter, _) = _authenticator.Authenticate(options, progress, isRecovery);
            // 24 random bytes give a 32-character Base64 token unrelated to the one issued, while
            // the real encrypter is kept.
            return (encrypter, Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)));
        }

        public async Task<(IConnectionEncrypter ClientEncrypter, string AuthenticationToken)> AuthenticateAsync(
            ClientNamedPipeAuthenticationOptions options, IProgress<ServiceConnectionState> progress, bool isRecovery)
        {
            var (encrypter, _) = await _authenticator.AuthenticateAsync(options, progress, isRecovery);
            return (encrypter, Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)));
        }
    }

    private class UnsignedFileValidator : ICertificateValidator
    {
        /// <summary>
        /// Every check fails, so no file or certificate ever counts as signed.
        /// </summary>
        public Task EnsureValid(string filePath) => throw new InvalidOperationException(filePath + " is not signed");

        public bool ValidateFile(string filePath) => false;

        public bool IsValid(X509Certificate certificate) => false;
    }

    private class UnsignedProcessPathProvider : IProcessPathProvider
    {
        /// <summary>
        /// Reports this process's own executable, which the validator above rejects.
        /// </summary>
        public string GetProcessPath(int processId) => Environment.ProcessPath;
    }
}
