// Stands in for DOTween (Demigiant): DG.Tweening.TweenCallback, the callback of a tween (onComplete).
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
