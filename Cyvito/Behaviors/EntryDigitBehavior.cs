/*
 * Filters an Entry's text on every change so that only digits and any characters in
 * AcceptableChars remain, and can turn an emptied field into "0". The TextChanged handler is
 * hooked before the base attach and unhooked before the base detach.
 */
using System.Linq;
using Xamarin.Forms;

namespace Cyvito.Behaviors
{
    public class EntryDigitBehavior : BehaviorBase<Entry>
    {
        private char[] acceptableChars;
        private bool replaceEmptyWithZero;

        public char[] AcceptableChars
        {
            get => acceptableChars;
            set
            {
                // Arrays compare by reference here, so a new array holding the same characters
                // still counts as a change.
                if (object.Equals(AcceptableChars, value)) return;
                acceptableChars = value;
                OnPropertyChanged();
            }
        }

        public bool ReplaceEmptyWithZero
        {
            get => replaceEmptyWithZero;
            set
            {
                if (replaceEmptyWithZero == value) return;
                replaceEmptyWithZero = value;
                OnPropertyChanged();
            }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entry = (Entry)sender;
            string s = e.NewTextValue;

            // Null text counts as empty. With AcceptableChars set to {'.'}, typing "12a.5" leaves
            // "12.5".
            if (AcceptableChars?.Length > 0)
                s = new string((s ?? "").Where(c => char.IsDigit(c) || AcceptableChars.Contains(c)).ToArray());
            else
                s = new string((s ?? "").Where(c => char.IsDigit(c)).ToArray());

            if (string.IsNullOrEmpty(s) && ReplaceEmptyWithZero)
                s = "0";

            // Writing Text raises TextChanged again. The second pass finds the text already
            // filtered and stops at this check.
            if (entry.Text != s)
                entry.Text = s;
        }
    }
}
