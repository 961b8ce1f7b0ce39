/*
 * Declares an empty attribute class that carries no data.
 */
using System;

namespace Cyvito.Models
{
    public class AuthAttribute : Attribute { }
}
