// Stand-in for the SharpShell package (Explorer context-menu extensions), which NuGet does not
// serve here. Explorer reaches the real base class through COM (IShellExtInit, IContextMenu) with
// native handles; here the two calls Explorer makes take managed arguments instead, so that a
// host playing Explorer's part can hand over the selected paths and ask for the menu.
using System.Windows.Forms;
using SharpShell.Interop;

namespace SharpShell.SharpContextMenu
{
    public abstract class SharpContextMenu : IShellExtInit, IContextMenu
    {
        /// <summary>
        /// The paths of the files and folders selected in Explorer.
        /// </summary>
        public IEnumerable<string> SelectedItemPaths { get; private set; } = Array.Empty<string>();

        /// <summary>
        /// Whether the menu is shown for the current selection.
        /// </summary>
        protected abstract bool CanShowMenu();

        /// <summary>
        /// The menu to show for the current selection.
        /// </summary>
        protected abstract ContextMenuStrip CreateMenu();

        void IShellExtInit.Initialize(IEnumerable<string> selectedItemPaths)
        {
            SelectedItemPaths = selectedItemPaths.ToArray();
        }

        ContextMenuStrip IContextMenu.QueryContextMenu()
        {
            return CanShowMenu() ? CreateMenu() : null;
        }
    }
}

namespace SharpShell.Interop
{
    /// <summary>
    /// Explorer's first call: the selection the menu is for.
    /// </summary>
    public interface IShellExtInit
    {
        void Initialize(IEnumerable<string> selectedItemPaths);
    }

    /// <summary>
    /// Explorer's second call: the menu for that selection, or null when none is shown.
    /// </summary>
    public interface IContextMenu
    {
        ContextMenuStrip QueryContextMenu();
    }
}
