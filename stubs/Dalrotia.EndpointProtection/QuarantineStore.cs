// Stand-in for the antivirus engine SDK Dalrotia.EndpointProtection (the engine's quarantine), which
// is not available here. A quarantined file is moved into the quarantine folder as <id>.qua with its
// details beside it in <id>.json; restore moves it back out, delete removes both.
using System.Security.Cryptography;
using System.Text.Json;

namespace Dalrotia.EndpointProtection
{
    internal sealed class QuarantineStore
    {
        private readonly string _directory;
        private readonly object _sync = new object();

        public QuarantineStore(string directory)
        {
            _directory = directory;
        }

        public EventHandler<QuarantineItem> ItemAdded;
        public EventHandler<string> ItemRemoved;

        public bool Holds(string filePath)
        {
            return Path.GetFullPath(filePath).StartsWith(Path.GetFullPath(_directory) + Path.DirectorySeparatorChar, StringComparison.Ordinal);
        }

        public QuarantineItem Add(string filePath, string malwareName)
        {
            QuarantineItem item;
            lock (_sync)
            {
                Directory.CreateDirectory(_directory);
                item = new QuarantineItem
                {
                    QuaItemName = Guid.NewGuid().ToString("N"),
                    OriginalPath = Path.GetFullPath(filePath),
                    Malware = malwareName,
                    Sha256 = ComputeSha256(filePath),
                    UtcTime = DateTime.UtcNow
                };

                File.Move(filePath, DataPath(item.QuaItemName));
                File.WriteAllText(InfoPath(item.QuaItemName), JsonSerializer.Serialize(item));
            }

            ItemAdded?.Invoke(this, item);
            return item;
        }

        public List<QuarantineItem> GetItems()
        {
            lock (_sync)
            {
                if (!Directory.Exists(_directory))
                {
                    return new List<QuarantineItem>();
                }

                return Directory.EnumerateFiles(_directory, "*.json")
                    .Select(path => JsonSerializer.Deserialize<QuarantineItem>(File.ReadAllText(path)))
                    .OrderBy(item => item.UtcTime)
                    .ToList();
            }
        }

        /// <summary>
        /// The destination is the full path of the restored file; its folder must exist and no file
        /// may stand there yet.
        /// </summary>
        public void Restore(string quaItemName, string destinationPath)
        {
            lock (_sync)
            {
                EnsureHeld(quaItemName);
                File.Move(DataPath(quaItemName), destinationPath, overwrite: false);
                File.Delete(InfoPath(quaItemName));
            }

            ItemRemoved?.Invoke(this, quaItemName);
        }

        public void Delete(string quaItemName)
        {
            lock (_sync)
            {
                EnsureHeld(quaItemName);
                File.Delete(DataPath(quaItemName));
                File.Delete(InfoPath(quaItemName));
            }

            ItemRemoved?.Invoke(this, quaItemName);
        }

        private void EnsureHeld(string quaItemName)
        {
            if (string.IsNullOrEmpty(quaItemName) || quaItemName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ||
                !File.Exists(InfoPath(quaItemName)))
            {
                throw new FileNotFoundException($"No quarantine item {quaItemName}.");
            }
        }

        private string DataPath(string quaItemName) => Path.Combine(_directory, quaItemName + ".qua");

        private string InfoPath(string quaItemName) => Path.Combine(_directory, quaItemName + ".json");

        private static string ComputeSha256(string filePath)
        {
            using var stream = File.OpenRead(filePath);
            return Convert.ToHexString(SHA256.HashData(stream)).ToLowerInvariant();
        }
    }
}
