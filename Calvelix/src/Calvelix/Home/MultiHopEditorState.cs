/*
 * Multi-hop editor step: entry selection, exit selection, or exit editing.
 */
namespace Calvelix.Home;

public enum MultiHopEditorState
{
    EntryLocationSelection,
    ExitLocationSelection,
    ExitLocationEditing
}
