/*
 * Holds one frame of UI input: two direction axes, button flags and two hold values, upgradeTime
 * and upgradeRate. isChanged reports any activity, and Get maps a CommandNames value to one field.
 * Reset clears axes and buttons while ResetHold clears the hold values, so a hold survives Reset
 * until ResetHold runs. Clone copies every field into a new instance.
 */
using System;
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// Marked serializable so Unity can store and show it in inspector fields.
	/// </summary>
	[Serializable]
	public class UICommandInfo
	{
		public float directionalX;
		public float directionalY;

		public bool select;
		public bool submit;
		public bool drag;
		public bool dragUp;
		public bool restock;
		public bool cancel;
		public bool pause;
		public bool information;
		public bool prevPage;
		public bool nextPage;
		public bool dangerTrait;

		public float upgradeTime;
		public float upgradeRate;

		public bool isChanged
		{
			get
			{
				// Any axis or hold value away from zero, or any set flag including drag and
				// dragUp, counts as a change; e.g. upgradeRate 0.2 alone makes this true even
				// after Reset.
				if (false == Mathf.Approximately(directionalX, 0))
				{
					return true;
				}
				if (false == Mathf.Approximately(directionalY, 0))
				{
					return true;
				}
				if (false == Mathf.Approximately(upgradeTime, 0))
				{
					return true;
				}
				if (false == Mathf.Approximately(upgradeRate, 0))
				{
					return true;
				}
				if (select)
				{
					return true;
				}
				if (submit)
				{
					return true;
				}
				if (drag)
				{
					return true;
				}
				if (dragUp)
				{
					return true;
				}
				if (restock)
				{
					return true;
				}
				if (cancel)
				{
					return true;
				}
				if (pause)
				{
					return true;
				}
				if (information)
				{
					return true;
				}
				if (prevPage)
				{
					return true;
				}
				if (nextPage)
				{
					return true;
				}
				if (dangerTrait)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 방향 입력이 들어온 경우
		/// </summary>
		public bool isChangedDirectional
		{
			get
			{
				// Only the two axes count here; buttons and hold values are ignored.
				if (ValueTypeEx.IsZero(directionalX) == false)
				{
					return true;
				}
				if (ValueTypeEx.IsZero(directionalY) == false)
				{
					return true;
				}
				return false;
			}
		}

		public bool Get(CommandNames commandName)
		{
			switch (commandName)
			{
				case CommandNames.UIDirectionLeft:
					// Directions match only full deflection: directionalX -1 is Left, 1 is Right,
					// and 0.5 matches neither.
					return Mathf.Approximately(directionalX, -1);
				case CommandNames.UIDirectionRight:
					return Mathf.Approximately(directionalX, 1);
				case CommandNames.UIDirectionUp:
					return Mathf.Approximately(directionalY, +1);
				case CommandNames.UIDirectionDown:
					return Mathf.Approximately(directionalY, -1);
				case CommandNames.Select:
					return select;
				case CommandNames.Submit:
				// Submit and Submit2 read the same flag, RiskTrait reads dangerTrait and Reload
				// reads restock; drag, dragUp and any unlisted name give false.
				case CommandNames.Submit2:
					return submit;
				case CommandNames.Cancel:
					return cancel;
				case CommandNames.Pause:
					return pause;
				case CommandNames.Information:
					return information;
				case CommandNames.PrevPage:
					return prevPage;
				case CommandNames.NextPage:
					return nextPage;
				case CommandNames.RiskTrait:
					return dangerTrait;
				case CommandNames.Reload:
					return restock;
			}
			return false;
		}

		public void Reset()
		{
			// Leaves upgradeTime and upgradeRate alone; ResetHold clears those.
			directionalX = 0;
			directionalY = 0;

			select = false;
			submit = false;
			drag = false;
			dragUp = false;
			restock = false;
			cancel = false;
			pause = false;
			information = false;
			prevPage = false;
			nextPage = false;
			dangerTrait = false;
		}

		/// <summary>
		/// 꾹 누르고 있는 시간과 양 만 초기화
		/// </summary>
		public void ResetHold()
		{
			upgradeTime = 0;
			upgradeRate = 0;
		}

		public UICommandInfo Clone()
		{
			var clone = new UICommandInfo
			{
				directionalX = directionalX,
				directionalY = directionalY,

				upgradeTime = upgradeTime,
				upgradeRate = upgradeRate,

				select = select,
				submit = submit,
				drag = drag,
				dragUp = dragUp,
				restock = restock,
				cancel = cancel,
				pause = pause,
				information = information,
				prevPage = prevPage,
				nextPage = nextPage,
				dangerTrait = dangerTrait,
			};
			return clone;
		}
	}
}
