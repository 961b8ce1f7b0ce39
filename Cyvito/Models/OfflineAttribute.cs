using System;

namespace Cyvito.Models {
    /// <summary>
    /// Атрибут для View и JsBridge Handlers, предназначенных для работы в режиме оффлайн
    /// </summary>
    public class OfflineAttribute : Attribute {
    }
}
