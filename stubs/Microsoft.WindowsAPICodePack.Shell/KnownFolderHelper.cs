// Stand-in for the Microsoft.WindowsAPICodePack-Shell package, which NuGet does not serve here.
// The real package reads the Windows shell namespace through COM (shell32). There is no Windows
// shell here, so a known folder opens empty: the Apps folder lists no apps.
using System.Collections;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public static class KnownFolderHelper
    {
        public static IKnownFolder FromKnownFolderId(Guid knownFolderId)
        {
            return new ShellKnownFolder(knownFolderId, Array.Empty<ShellObject>());
        }
    }

    /// <summary>
    /// A known folder, enumerated as the shell items it holds.
    /// </summary>
    public interface IKnownFolder : IEnumerable<ShellObject>, IDisposable
    {
    }

    /// <summary>
    /// An item of the shell namespace, with its display name and its properties.
    /// </summary>
    public class ShellObject : IDisposable
    {
        internal ShellObject(string name, IDictionary<string, object> properties)
        {
            Name = name;
            Properties = new ShellProperties(properties);
        }

        public string Name { get; }

        public ShellProperties Properties { get; }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// A known folder is a shell item too, so it can be cast either way.
    /// </summary>
    internal sealed class ShellKnownFolder : ShellObject, IKnownFolder
    {
        private readonly IReadOnlyList<ShellObject> _items;

        public ShellKnownFolder(Guid folderId, IReadOnlyList<ShellObject> items)
            : base(folderId.ToString("B"), new Dictionary<string, object>())
        {
            _items = items;
        }

        public IEnumerator<ShellObject> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// An item's properties, by canonical name (for example "System.Link.TargetParsingPath").
    /// </summary>
    public class ShellProperties
    {
        private readonly IDictionary<string, object> _values;

        internal ShellProperties(IDictionary<string, object> values)
        {
            _values = values;
        }

        /// <summary>
        /// The property; its Value is the default of <typeparamref name="T"/> when the item does
        /// not have it.
        /// </summary>
        public IShellProperty<T> GetProperty<T>(string canonicalName)
        {
            var value = _values.TryGetValue(canonicalName, out var stored) && stored is T typed ? typed : default;
            return new ShellProperty<T>(value);
        }

        private sealed class ShellProperty<T> : IShellProperty<T>
        {
            public ShellProperty(T value)
            {
                Value = value;
            }

            public T Value { get; }
        }
    }

    public interface IShellProperty<T>
    {
        T Value { get; }
    }
}
