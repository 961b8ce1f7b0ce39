// Stands in for the package CardsView (assembly PanCardView): the event data its carousel gives
// when an item appears (CarouselView.cs).
namespace PanCardView.Enums
{
    public enum InteractionType
    {
        User,
        Auto
    }
}

namespace PanCardView.EventArgs
{
    using PanCardView.Enums;

    public class ItemAppearedEventArgs : System.EventArgs
    {
        public ItemAppearedEventArgs(InteractionType type, bool isNextSelected, object item)
        {
            Type = type;
            IsNextSelected = isNextSelected;
            Item = item;
        }

        public InteractionType Type { get; }
        public bool IsNextSelected { get; }
        public object Item { get; }
    }
}
