using System.Collections.Generic;
using ObmeRix;
using Xunit;

namespace ObmeRix.Tests
{
    public class GlobalEventTests
    {
        // An event the game sends with an int: the callback list stays in GlobalEvent's table after the test, and a
        // list of int callbacks under an event sent with no argument (STAGE_STARTED) broke every later stage start.
        [Fact]
        public void SendReachesRegisteredHandlersUntilUnregistered()
        {
            var got = new List<int>();
            GlobalCallback<int> handler = value => got.Add(value);

            GlobalEvent<int>.Register(GlobalEventType.PLAYER_WEAPON_ENHANCE_ADDED, handler);
            GlobalEvent<int>.Send(GlobalEventType.PLAYER_WEAPON_ENHANCE_ADDED, 3);
            // Unregistered before the second send; this also leaves no handler in the static table
            // for later tests.
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_WEAPON_ENHANCE_ADDED, handler);
            GlobalEvent<int>.Send(GlobalEventType.PLAYER_WEAPON_ENHANCE_ADDED, 4);

            // Only the value sent while registered.
            Assert.Equal(new[] { 3 }, got);
        }
    }
}
