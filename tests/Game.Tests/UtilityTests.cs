/*
 * Checks that FixedSizedQueue with a limit of 3 drops 1 after 1 to 4 are enqueued, and that a
 * limit of 0 is rejected.
 */
using System;
using Xunit;

namespace Game.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void FixedSizedQueueDropsOldestAndRejectsNonPositiveLimit()
        {
            var queue = new FixedSizedQueue<int>(3);
            for (int i = 1; i <= 4; i++) queue.Enqueue(i);
            Assert.Equal(new[] { 2, 3, 4 }, queue.ToArray());
            Assert.Throws<ArgumentOutOfRangeException>(() => new FixedSizedQueue<int>(0));
        }
    }
}
