// Stands in for 2DxFX: _2dxFX_GrayScale, which draws the sprite or image it sits on in grey.
// The effect is only drawn, so here it keeps whether it is on (enabled) and ActiveUpdate (refresh the effect
// every frame).
using UnityEngine;

public class _2dxFX_GrayScale : MonoBehaviour
{
    public bool ActiveUpdate = true;
}
