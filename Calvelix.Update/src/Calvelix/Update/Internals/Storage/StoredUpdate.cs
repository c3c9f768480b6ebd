using System;

namespace Calvelix.Update.Internals.Storage
{
    /// <summary>
    /// A downloaded and validated setup, kept per update channel.
    /// </summary>
    internal class StoredUpdate
    {
        public string Channel { get; set; }
        public Version Version { get; set; }
        public UpdateType Type { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string SetupPath { get; set; }
        public string Arguments { get; set; }
    }
}
