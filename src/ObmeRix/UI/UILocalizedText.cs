/*
 * Subtype of UCBaseText with no members of its own.
 */
namespace ObmeRix.UI
{
    public class UILocalizedText : UCBaseText
    {
    }
}
