// Stands in for Steamworks.NET (Valve's Steam client API for Unity): Steamworks.SteamAPI, the connection to the
// running Steam client. There is no Steam client here: Init() always succeeds and connects to the local
// stand-in store of SteamUserStats.
namespace Steamworks
{
    public static class SteamAPI
    {
        static bool s_Initialized;

        public static bool Init()
        {
            if (!s_Initialized)
            {
                SteamUserStats.Load();
                s_Initialized = true;
            }
            return true;
        }

        public static void Shutdown()
        {
            // Nothing is released here, unlike Steamworks; the next Init loads the stats store
            // again.
            s_Initialized = false;
        }
    }
}
