// Not Unity API, a name-resolution aid for the Unity stand-in: a file that imports both UnityEngine and
// System.Diagnostics (src/ObmeRix_Data/Project/Scripts/Common/Extensions/DebugEx.cs) names "Debug",
// which is then ambiguous (CS0104). C# looks in the global namespace before a file's using directives,
// so this global Debug, which is UnityEngine.Debug under another door, is what "Debug" means everywhere:
// same members, same behaviour. Code that wants System.Diagnostics.Debug names it in full.
public sealed class Debug : UnityEngine.Debug
{
}
