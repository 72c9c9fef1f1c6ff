/*
 * A marker attribute, allowed only on properties, that carries no data.
 */
using System;

namespace QUARENEX.Models
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PreloadAttribute : Attribute
    {

    }
}
