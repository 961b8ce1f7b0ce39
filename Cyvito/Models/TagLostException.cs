using System;

namespace Cyvito.Models
{
    /// <summary>
    /// Метка потеряна
    /// </summary>
    /// <remarks>
    /// Не наследуем IOException, так как появляются коллизии (IsTagLostException vs FormatException в методе IsTagLostException в TagConnection)
    /// </remarks>
    public class TagLostException : Exception
    {
        /// <summary>
        /// Carries only a message. No inner exception can be attached.
        /// </summary>
        public TagLostException(string message) : base(message)
        {
        }
    }
}
