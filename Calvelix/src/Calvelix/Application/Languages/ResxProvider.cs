/*
 * Looks up the ObjectDataProvider resources keyed "Resources" and "UntranslatableTexts" in the
 * current WPF application on first access and caches each one; FindResource throws if a key is
 * missing. The static methods return new instances of the two resource classes.
 */
using System.Windows;
using System.Windows.Data;
using Calvelix.Application.Resources;

namespace Calvelix.Application.Languages
{
    public class ResxProvider
    {
        private ObjectDataProvider _textsProvider;
        private ObjectDataProvider _untranslatableTextsProvider;

        public ObjectDataProvider TextResourceProvider => _textsProvider ??= (ObjectDataProvider)System.Windows.Application.Current.FindResource("Resources");

        public ObjectDataProvider UntranslatableTextResourceProvider => _untranslatableTextsProvider ??= (ObjectDataProvider)System.Windows.Application.Current.FindResource("UntranslatableTexts");

        public static Texts GetTextResourceInstance() => new();

        public static UntranslatableTexts GetUntranslatableResourceInstance() => new();
    }
}
