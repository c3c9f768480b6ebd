/*
 * Metadata passed alongside a bridged message, holding an assembly-qualified name string.
 */
namespace Calvelix.AntivirusService.Contracts.Events
{
    public class MessageMetadata
    {
        public string AssemblyQualifiedName { get; set; }
    }
}
