/*
 * Holds one frame's command for a character as directional axes, button flags and the charge hold
 * time. isChanged reports whether anything is set. Reset clears everything except chargeHold, and
 * ResetHold clears only chargeHold. Clone, Equals and GetHashCode let commands be copied and
 * compared field by field.
 */
using System;
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 캐릭터가 한 프레임에 수행할 명령 (입력 장치, 몬스터 순찰, 패턴이 채워서 CommandSystem에 전달)
	/// </summary>
	[Serializable]
	public class CommandInfo
	{
		/// <summary>
		/// Horizontal and vertical axes; any value that is not approximately zero makes isChanged
		/// true.
		/// </summary>
		public float directionalX;
		public float directionalY;

		public bool attackDown;
		public bool jumpDown;
		public bool jumpUp;
		public bool dash;
		public bool chargeUp;
		public bool skillDown;
		public bool skillUp;
		public bool subWeapon;
		public bool reload;
		public bool interaction;
		public bool talk;
		public bool parrying;
		public bool activeGear;
		public bool hyperCore;

		// 몬스터, 소환수 명령
		public bool blink;
		public bool flash;
		public bool face;

		// 공격 키를 누르고 있는 시간
		public float chargeHold;

		public bool isChanged
		{
			get
			{
				// The floats use Mathf.Approximately, so tiny noise near zero is not a change,
				// unlike Equals, which compares them exactly.
				if (false == Mathf.Approximately(directionalX, 0))
				{
					return true;
				}
				if (false == Mathf.Approximately(directionalY, 0))
				{
					return true;
				}
				if (false == Mathf.Approximately(chargeHold, 0))
				{
					return true;
				}
				if (attackDown)
				{
					return true;
				}
				if (jumpDown)
				{
					return true;
				}
				if (jumpUp)
				{
					return true;
				}
				if (dash)
				{
					return true;
				}
				if (chargeUp)
				{
					return true;
				}
				if (skillDown)
				{
					return true;
				}
				if (skillUp)
				{
					return true;
				}
				if (subWeapon)
				{
					return true;
				}
				if (reload)
				{
					return true;
				}
				if (interaction)
				{
					return true;
				}
				if (talk)
				{
					return true;
				}
				if (parrying)
				{
					return true;
				}
				if (activeGear)
				{
					return true;
				}
				if (hyperCore)
				{
					return true;
				}
				if (blink)
				{
					return true;
				}
				if (flash)
				{
					return true;
				}
				if (face)
				{
					return true;
				}
				return false;
			}
		}

		public void Reset()
		{
			// chargeHold is left untouched, so the held time survives Reset; only ResetHold clears
			// it.
			directionalX = 0;
			directionalY = 0;

			attackDown = false;
			jumpDown = false;
			jumpUp = false;
			dash = false;
			chargeUp = false;
			skillDown = false;
			skillUp = false;
			subWeapon = false;
			reload = false;
			interaction = false;
			talk = false;
			parrying = false;
			activeGear = false;
			hyperCore = false;

			blink = false;
			flash = false;
			face = false;
		}

		/// <summary>
		/// 꾹 누르고 있는 시간만 초기화
		/// </summary>
		public void ResetHold()
		{
			chargeHold = 0;
		}

		public CommandInfo Clone()
		{
			var clone = new CommandInfo
			{
				directionalX = directionalX,
				directionalY = directionalY,

				attackDown = attackDown,
				jumpDown = jumpDown,
				jumpUp = jumpUp,
				dash = dash,
				chargeUp = chargeUp,
				skillDown = skillDown,
				skillUp = skillUp,
				subWeapon = subWeapon,
				reload = reload,
				interaction = interaction,
				talk = talk,
				parrying = parrying,
				activeGear = activeGear,
				hyperCore = hyperCore,

				blink = blink,
				flash = flash,
				face = face,

				chargeHold = chargeHold,
			};
			return clone;
		}

		/// <summary>
		/// 모든 명령 값이 같으면 같은 명령
		/// </summary>
		public override bool Equals(object obj)
		{
			CommandInfo other = obj as CommandInfo;
			if (other == null)
			{
				return false;
			}

			// Floats are compared exactly, so axes of 0.5 and 0.50001 make two commands unequal.
			return directionalX == other.directionalX
				&& directionalY == other.directionalY
				&& attackDown == other.attackDown
				&& jumpDown == other.jumpDown
				&& jumpUp == other.jumpUp
				&& dash == other.dash
				&& chargeUp == other.chargeUp
				&& skillDown == other.skillDown
				&& skillUp == other.skillUp
				&& subWeapon == other.subWeapon
				&& reload == other.reload
				&& interaction == other.interaction
				&& talk == other.talk
				&& parrying == other.parrying
				&& activeGear == other.activeGear
				&& hyperCore == other.hyperCore
				&& blink == other.blink
				&& flash == other.flash
				&& face == other.face
				&& chargeHold == other.chargeHold;
		}

		public override int GetHashCode()
		{
			// Mixes only the axes, chargeHold and six of the flags. Every mixed field is also
			// compared in Equals, so equal commands always share a hash, while commands that
			// differ only in the other flags collide.
			int hash = directionalX.GetHashCode();
			hash = hash * 31 + directionalY.GetHashCode();
			hash = hash * 31 + chargeHold.GetHashCode();
			hash = hash * 31 + (attackDown ? 1 : 0);
			hash = hash * 31 + (jumpDown ? 1 : 0);
			hash = hash * 31 + (jumpUp ? 1 : 0);
			hash = hash * 31 + (dash ? 1 : 0);
			hash = hash * 31 + (skillDown ? 1 : 0);
			hash = hash * 31 + (subWeapon ? 1 : 0);
			return hash;
		}
	}
}
