/*
 * Numbers the story chapters in order: None is zero, then Prologue through Ending run one to ten.
 */
namespace ObmeRix
{
    public enum ChapterNames
    {
        None        = 0,
        Prologue    = 1,
        Chapter1    = 2,
        Chapter2    = 3,
        Chapter3    = 4,
        Chapter4    = 5,
        Chapter5    = 6,
        Chapter6    = 7,
        Chapter7    = 8,
        Chapter8    = 9,
        Ending      = 10,
    }
}
