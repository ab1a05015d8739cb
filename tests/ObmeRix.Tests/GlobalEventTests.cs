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

            GlobalEvent<int>.Register(GlobalEventType.EVENT_SEQEUNCE_CALLED, handler);
            GlobalEvent<int>.Send(GlobalEventType.EVENT_SEQEUNCE_CALLED, 3);
            GlobalEvent<int>.Unregister(GlobalEventType.EVENT_SEQEUNCE_CALLED, handler);
            GlobalEvent<int>.Send(GlobalEventType.EVENT_SEQEUNCE_CALLED, 4);

            Assert.Equal(new[] { 3 }, got);
        }
    }
}
