// Stands in for DOTween (Demigiant): DG.Tweening.Core.DOSetter, what DOTween.To writes the tweened value with.
namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}
