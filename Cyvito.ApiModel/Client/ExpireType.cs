/*
 * Enum marked Obsolete, so any code that refers to it gets a build warning.
 */
using System;

namespace Cyvito.ApiModel.Client
{
    [Obsolete]
    public enum ExpireType
    {
        None = 0,
        MonthYear = 1,
    }
}
