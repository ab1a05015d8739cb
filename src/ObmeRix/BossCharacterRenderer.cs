/*
 * Specializes CharacterRenderer for a boss. It places the renderer on the monster sorting layer at
 * init and clears the hit blend after spawning. It paints every child sprite solid black or white
 * as the black-and-white camera mode is turned on or off. It fades each child sprite with its own
 * DOTween tweener. The fade tweeners share one array that each fade call replaces, and each
 * tweener clears its own slot when it completes.
 */
using DG.Tweening;
using UnityEngine;

namespace ObmeRix
{
    public class BossCharacterRenderer : CharacterRenderer
    {
        /// <summary>
        /// Holds one tweener per child sprite from the latest FadeIn or FadeOut; a slot turns null
        /// once its tween completes.
        /// </summary>
        protected Tweener[] _fadeTweeners;

        protected override void OnInit()
        {
            base.OnInit();
            SetGameSortingLayer(GameSortingLayers.Monster);
        }

        protected override void OnEnabledBlackWhiteCamera()
        {
            if (SpriteRendererChildren != null)
            {
                for (int i = 0; i < SpriteRendererChildren.Length; i++)
                {
                    SpriteRendererChildren[i].color = Color.black;
                }
            }
        }

        protected override void OnDisabledBlackWhiteCamera()
        {
            if (SpriteRendererChildren != null)
            {
                for (int i = 0; i < SpriteRendererChildren.Length; i++)
                {
                    SpriteRendererChildren[i].color = Color.white;
                }
            }
        }

        public override void SpawnRenderer()
        {
            base.SpawnRenderer();
            DisableHitBlend();
        }

        public override void FadeIn(float duration)
        {
            if (SpriteRendererChildren != null)
            {
                _fadeTweeners = new Tweener[SpriteRendererChildren.Length];

                for (int i = 0; i < SpriteRendererChildren.Length; i++)
                {
                    // Copying i gives each completion callback its own index; a C# for-loop
                    // variable is shared across iterations, so capturing i directly would make
                    // every callback clear the same slot.
                    int index = i;
                    _fadeTweeners[i] = TweenEx.FadeIn(SpriteRendererChildren[i], duration);
                    _fadeTweeners[i].onComplete += delegate
                    {
                        _fadeTweeners[index] = null;
                    };
                }
            }
        }

        public override void FadeOut(float duration)
        {
            if (SpriteRendererChildren != null)
            {
                _fadeTweeners = new Tweener[SpriteRendererChildren.Length];

                for (int i = 0; i < SpriteRendererChildren.Length; i++)
                {
                    // Uses the same per-slot index capture as FadeIn.
                    int index = i;
                    _fadeTweeners[i] = TweenEx.FadeOut(SpriteRendererChildren[i], duration);
                    _fadeTweeners[i].onComplete += delegate
                    {
                        _fadeTweeners[index] = null;
                    };
                }
            }
        }
    }
}
