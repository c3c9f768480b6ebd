/*
 * Extends the SignalR client HubConnection so that, once an encrypter is set, each string sent
 * through Send is wrapped in an EncryptedHubInvocation carrying the encrypter's public key and the
 * encrypted payload, then serialized to JSON. Until SetEncrypter is called, or after it is given
 * null, Send passes data unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Calvelix.Infrastructure.Communication.SignalR.Models;
using Calvelix.Utilities.Security.InterprocessSecurity;

namespace Calvelix.Infrastructure.Communication.SignalR.Connections
{
    public class EncryptedHubConnection : HubConnection
    {
        private IConnectionEncrypter _encrypter;
        
        public EncryptedHubConnection(string url)
            : base(url)
        {
        }

        public EncryptedHubConnection(string url, bool useDefaultUrl)
            : base(url, useDefaultUrl)
        {
        }

        public EncryptedHubConnection(string url, string queryString)
            : base(url, queryString)
        {
        }

        public EncryptedHubConnection(string url, string queryString, bool useDefaultUrl)
            : base(url, queryString, useDefaultUrl)
        {
        }

        public EncryptedHubConnection(string url, IDictionary<string, string> queryString)
            : base(url, queryString)
        {
        }

        public EncryptedHubConnection(string url, IDictionary<string, string> queryString, bool useDefaultUrl)
            : base(url, queryString, useDefaultUrl)
        {
        }

        /// <summary>
        /// May be called at any time; later sends use the new encrypter, and null switches back to
        /// plain sending.
        /// </summary>
        public void SetEncrypter(IConnectionEncrypter connectionEncrypter)
        {
            _encrypter = connectionEncrypter;
        }

        public override Task Send(string data)
        {
            return base.Send(_encrypter is null ? data : EncryptString(data));
        }

        /// <summary>
        /// The data is encrypted as UTF-8 text; the resulting JSON envelope, not the original data,
        /// is what the base Send transmits.
        /// </summary>
        private string EncryptString(string data)
        {
            var encryptedInvocation = new EncryptedHubInvocation
            {
                PublicKey = _encrypter.PublicKeyString,
                Payload = _encrypter.EncryptUtf8String(data)
            };

            return this.JsonSerializeObject(encryptedInvocation);
        }
    }
}
