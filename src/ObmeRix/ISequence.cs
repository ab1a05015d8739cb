/*
 * Declares two calls that fire a sequence's start and end callbacks.
 */
namespace ObmeRix
{
    public interface ISequence
    {
        void CallStartSequenceCallback();

        void CallEndSequenceCallback();
    }
}
