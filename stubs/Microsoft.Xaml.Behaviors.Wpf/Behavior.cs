// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package (Behavior, Behavior<T>), which NuGet does
// not serve here. A behaviour is attached to one element at a time: Attach sets AssociatedObject
// and calls OnAttached, Detach calls OnDetaching and clears it. Clone (Freezable) gives a fresh,
// unattached copy with the same property values.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior : Freezable
    {
        private readonly Type _associatedType;
        private DependencyObject _associatedObject;

        internal Behavior(Type associatedType)
        {
            _associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject => _associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
            {
                return;
            }

            if (_associatedObject != null)
            {
                throw new InvalidOperationException("A behavior can be attached to one object only.");
            }

            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException($"{GetType().Name} can only be attached to a {_associatedType.Name}.");
            }

            _associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            _associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }

        // An attached behaviour holds state for its element, so it is never frozen.
        protected override bool FreezeCore(bool isChecking) => false;
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
