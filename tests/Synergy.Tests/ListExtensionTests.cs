/*
 * Checks that ChunkBy splits 1201 items into chunks of 500, 500 and 201, and that the third chunk
 * starts at item 1000.
 */
using System.Collections.Generic;
using System.Linq;
using Synergy.Management;
using Xunit;

namespace Synergy.Tests
{
    public class ListExtensionTests
    {
        [Fact]
        public void ChunkByKeepsOrderAndLeavesTheRemainderLast()
        {
            var chunks = Enumerable.Range(0, 1201).ToList().ChunkBy(500);
            Assert.Equal(new[] { 500, 500, 201 }, chunks.Select(c => c.Count));
            Assert.Equal(1000, chunks[2][0]);
        }
    }
}
