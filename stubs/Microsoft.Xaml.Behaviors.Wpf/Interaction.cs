// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package (Interaction.Behaviors, BehaviorCollection),
// which NuGet does not serve here. Interaction.GetBehaviors gives each element its own collection
// (created on first use); a behaviour added to it is attached to the element, a removed one is
// detached. The markup writes it as <i:Interaction.Behaviors> with either xmlns below: the code's
// SignUpView names the older interactivity URI for a behaviour built on this package.
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "Microsoft.Xaml.Behaviors")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/xaml/behaviors", "b")]

namespace Microsoft.Xaml.Behaviors
{
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }

            return behaviors;
        }
    }

    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly DependencyObject _associatedObject;
        private readonly List<Behavior> _attached = new();

        internal BehaviorCollection(DependencyObject associatedObject)
        {
            _associatedObject = associatedObject;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        private BehaviorCollection() : this(null)
        {
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_associatedObject == null)
            {
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Clear gives no list of the removed items: detach whatever is no longer held.
                foreach (var behavior in _attached.Where(b => !Contains(b)).ToList())
                {
                    Detach(behavior);
                }

                return;
            }

            foreach (Behavior behavior in e.OldItems ?? Array.Empty<Behavior>())
            {
                Detach(behavior);
            }

            foreach (Behavior behavior in e.NewItems ?? Array.Empty<Behavior>())
            {
                behavior.Attach(_associatedObject);
                _attached.Add(behavior);
            }
        }

        private void Detach(Behavior behavior)
        {
            behavior.Detach();
            _attached.Remove(behavior);
        }

        protected override Freezable CreateInstanceCore() => new BehaviorCollection();

        protected override bool FreezeCore(bool isChecking) => false;
    }
}
