// Stand-in for the maker's platform (Enterprise.Common.Aop): contract attributes.
using System;

namespace Enterprise.Common.Aop
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NotEmptyAttribute : Attribute
    {
    }
}
