using System.Collections.Generic;
using ObmeRix;
using Xunit;

namespace ObmeRix.Tests
{
    public class GlobalEventTests
    {
        [Fact]
        public void SendReachesRegisteredHandlersUntilUnregistered()
        {
            var got = new List<int>();
            GlobalCallback<int> handler = value => got.Add(value);

            GlobalEvent<int>.Register(GlobalEventType.STAGE_STARTED, handler);
            GlobalEvent<int>.Send(GlobalEventType.STAGE_STARTED, 3);
            GlobalEvent<int>.Unregister(GlobalEventType.STAGE_STARTED, handler);
            GlobalEvent<int>.Send(GlobalEventType.STAGE_STARTED, 4);

            Assert.Equal(new[] { 3 }, got);
        }
    }
}
