using System;

namespace Cyvito.Models
{
    /// <summary>
    /// Класс, управляющий выдачей нотификации для последующей выдачи на экран
    /// </summary>
    public class Notification
    {
        public string Text { get; set; }
        /// <summary>
        /// Not set automatically; whoever creates the notification assigns it.
        /// </summary>
        public DateTime Date { get; set; }
    }
}
