/*
 * Sets this object's horizontal facing through its local scale unless flipping is blocked; with
 * IsRandomFlip on, the requested direction is replaced by a random one.
 */
using UnityEngine;

namespace ObmeRix
{
    public class FlipController : XBehaviour
    {
        // 변수들.
        public bool IsBlockFlip;
        public bool IsRandomFlip;

        /// <summary>
        /// 플립 차단 활성화.
        /// </summary>
        public void BlockFlip()
        {
            // Nothing in this class clears the block again.
            IsBlockFlip = true;
        }

        /// <summary>
        /// 플립 설정.
        /// </summary>
        public void SetFlip(bool facingRight)
        {
            if (IsBlockFlip)
            {
                return;
            }

            if (IsRandomFlip)
            {
                facingRight = RandomEx.GetBoolValue();
            }

            localScale = this.localScale.ApplyFacingRight(facingRight);
        }

        /// <summary>
        /// 초기화.
        /// </summary>
        public void ResetFlip()
        {
            // Makes x positive and sets z to 1, keeping y.
            localScale = new Vector3(Mathf.Abs(localScale.x), localScale.y, 1);
        }
    }
}
