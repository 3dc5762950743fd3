/*
 * Splits a list into consecutive chunks of chunkSize, keeping the original order. For example, 7
 * items with a size of 3 give [0,1,2], [3,4,5] and [6].
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Synergy.Management
{
    public static class ListExtension
    {
        public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize)
        {
            return source
                .Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / chunkSize)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
        }
    }
}
