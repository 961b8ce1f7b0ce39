/*
 * Event arguments that carry one untyped Result object to handlers.
 */
using System;

namespace Cyvito.Models
{
    public class PopupDismissEventArgs : EventArgs
    {
        public object Result { get; set; }
    }
}
