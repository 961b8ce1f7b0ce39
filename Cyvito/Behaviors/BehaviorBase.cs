/*
 * Gives behaviors a typed handle to the element they are attached to, and keeps the behavior's
 * BindingContext equal to that element's so that bindings set on the behavior use the element's
 * data. Attaching stores the element, copies its context and subscribes to BindingContextChanged.
 * Detaching unsubscribes and clears the handle, so each attach must be paired with a detach.
 */
using Xamarin.Forms;

namespace Cyvito.Behaviors
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        private T associatedObject;

        public T AssociatedObject
        {
            get => associatedObject;
            private set
            {
                if (object.Equals(associatedObject, value)) return;
                associatedObject = value;
                OnPropertyChanged();
            }
        }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            // Set before the context is copied, so that OnBindingContextChanged, which reads
            // AssociatedObject, already finds it.
            AssociatedObject = bindable;

            if (bindable.BindingContext != null)
                BindingContext = bindable.BindingContext;

            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
        }

        void OnBindingContextChanged(object sender, System.EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
