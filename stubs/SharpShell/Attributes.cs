// Stand-in for the SharpShell package (the attribute that tells which items a shell extension is
// registered for), which NuGet does not serve here. There is no registry here to register the
// extension in; the attribute only records the association.
namespace SharpShell.Attributes
{
    public enum AssociationType
    {
        AllFiles,
        Directory
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
            AssociationType = associationType;
            Associations = associations;
        }

        public AssociationType AssociationType { get; }

        public IReadOnlyList<string> Associations { get; }
    }
}
