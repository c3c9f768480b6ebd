/*
 * Builds a fresh local path for a downloaded setup, grouped by product, channel and version under
 * the user's local application data.
 */
using Calvelix.Update.Internals.Utility;
using System;
using System.IO;

namespace Calvelix.Update.Internals
{
    public class SetupFilePathBuilder
    {
        private readonly string _product;

        public SetupFilePathBuilder(string product)
        {
            _product = product;
        }

        public string Build(string channel, Version version)
        {
            Guard.NotEmpty(channel, nameof(channel));
            Guard.NotNull(version, nameof(version));

            // Each call produces a new random name, so two downloads never share a path. Example:
            // product "App", channel "beta", version 1.2.0 gives
            // <LocalAppData>\App\Updates\beta\1.2.0\<random>.exe.
            var setupFile = Path.ChangeExtension(Path.GetRandomFileName(), ".exe");
            return Path.Combine(
                System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                $"{_product}\\Updates\\{channel}\\{version}",
                setupFile);
        }
    }
}
