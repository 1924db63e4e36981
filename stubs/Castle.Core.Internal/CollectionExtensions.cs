// Stand-in for Castle.Core 3.x's Castle.Core.Internal.CollectionExtensions.ForEach.
using System;
using System.Collections.Generic;

namespace Castle.Core.Internal
{
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }
    }
}
