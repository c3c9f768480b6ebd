/*
 * Helpers producing URL-safe Base64 strings without padding, either from a SHA-256 hash of a
 * string or from cryptographically random bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Calvelix.Infrastructure.ExternalAuthentication.HttpListener
{
    internal static class HashGenerator
    {
        public static string Sha256Base46String(string inputString)
        {
            using var sha256 = SHA256.Create(); 
            // Encoding.ASCII replaces characters outside ASCII with '?', so non-ASCII input hashes
            // as if it contained question marks.
            var bytes = Encoding.ASCII.GetBytes(inputString);
            var hash = sha256.ComputeHash(bytes);
            return Base64UrlEncodeNoPadding(hash);
        }

        public static string RandomDataBase64url(uint length)
        {
            using RandomNumberGenerator rng = RandomNumberGenerator.Create();
            var bytes = new byte[length];
            rng.GetBytes(bytes);
            // The result is cut to 128 characters, so length must be at least 96 bytes (96 bytes
            // encode to exactly 128 characters); a shorter length makes the slice throw
            // ArgumentOutOfRangeException.
            return Base64UrlEncodeNoPadding(bytes)[..128];
        }

        /// <summary>
        /// Replaces '+' with '-' and '/' with '_' and removes the '=' padding, so the result can go
        /// into a URL without escaping.
        /// </summary>
        private static string Base64UrlEncodeNoPadding(byte[] buffer)
        {
            var base64 = Convert.ToBase64String(buffer);
            base64 = base64.Replace("+", "-");
            base64 = base64.Replace("/", "_");
            base64 = base64.Replace("=", "");
            return base64;
        }
    }
}
