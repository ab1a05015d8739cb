/*
 * Drives the "_EmissionColor" of a sprite and its listed child sprites from named color data. A
 * request is looked up, checked against the color currently held, and then timed: Duration colors
 * show once for a set time, Repetitive ones toggle on an interval, and Permanental ones stay until
 * reset. The held data and the two coroutine handles are shared state. Any new color stops both
 * coroutines before its own timer starts. Each timer ends by clearing the color and the held data,
 * so any later request is accepted.
 */
using System.Collections;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
	public class CharacterEmissionRenderer : XBehaviour
	{
		// 컴포넌트
		public Character Owner;

		public SpriteRenderer Renderer;
		public SpriteRenderer[] ChildrenRenderers;

		private ColorData dataColor;
		private Coroutine _coroutineDuration;
		private Coroutine _coroutineRepeative;

		public override void AutoGetComponents()
		{
			Owner = this.FindFirstParentCompnent<Character>();
			Renderer = GetComponent<SpriteRenderer>();
		}

		protected override void OnInit()
		{
			base.OnInit();
			if (Owner == null)
			{
				Owner = this.FindFirstParentCompnent<Character>();
			}
		}

		/// <summary>
		/// Priority rule: a request below the held priority is dropped, the same name restarts its
		/// timer, and anything else replaces the held color. For example, with a held priority of
		/// 3, a new priority-2 color is ignored while a different priority-3 color takes over.
		/// </summary>
		public void SetEmissionColor(ColorNames newColorName)
		{
			if (newColorName == ColorNames.None)
			{ return; }

			var colorData = JsonDataManager.FindColorDataClone(newColorName);
			if (colorData == null || colorData.Name == ColorNames.None)
			{ return; }

			if (dataColor != null && dataColor.Name != ColorNames.None)
			{
				if (dataColor.Priority > colorData.Priority)
				{
					// 우선 순위가 낮으면 패스
					return;
				}

				if (dataColor.Type != ColorTypes.Emission)
				{
					return;
				}
				else
				{
					if (dataColor.Name == newColorName)
					{
						OverlapEmissionColor();
						return;
					}
				}
			}

			StopEmissionDuration();
			StopEmissionRepetitive();
			dataColor = colorData;
			StartEmissionColorTimer();
		}

		/// <summary>
		/// Clearing dataColor is what lets the next request of any priority through.
		/// </summary>
		public void ResetEmissionColor()
		{
			SetEmissionColor(Color.clear);
			dataColor = null;
		}

		private void OverlapEmissionColor()
		{
			if (dataColor == null || dataColor.Name == ColorNames.None)
			{ return; }

			if (dataColor.Times == ColorTimes.Duration)
			{
				StopEmissionDuration();
				StartEmissionDuration();
			}
			else if (dataColor.Times == ColorTimes.Repetitive)
			{
				StopEmissionRepetitive();
				StartEmissionRepetitive();
			}
		}

		private void StartEmissionColorTimer()
		{
			if (dataColor == null || dataColor.Name == ColorNames.None)
			{ return; }

			if (dataColor.Times == ColorTimes.Duration)
			{
				StartEmissionDuration();
			}
			else if (dataColor.Times == ColorTimes.Repetitive)
			{
				StartEmissionRepetitive();
			}
			else if (dataColor.Times == ColorTimes.Permanental)
			{
				// Permanental starts no coroutine, so it holds until ResetEmissionColor and blocks
				// lower-priority requests until then.
				Color newColor = dataColor.Color * dataColor.Intensity;
				this.SetEmissionColor(newColor);
			}
		}

		// 지속
		public void StartEmissionDuration()
		{
			Color newLightColor = dataColor.Color * dataColor.Intensity;
			this._coroutineDuration = this.StartXCoroutine(this.ProcessDuration(dataColor.Duration, newLightColor));
		}

		// 반복
		public void StartEmissionRepetitive()
		{
			Color newLightColor = dataColor.Color * dataColor.Intensity;
			this._coroutineRepeative = this.StartXCoroutine(this.ProcessRepeative(dataColor.Duration, dataColor.Interval, newLightColor));
		}

		// 지속 시간 조절 중지
		public void StopEmissionDuration()
		{
			this.StopXCoroutine(ref _coroutineDuration);
		}

		// 반복 시간 조절 중지
		public void StopEmissionRepetitive()
		{
			this.StopXCoroutine(ref _coroutineRepeative);
		}

		/// <summary>
		/// Writes the same color to this object's renderer and to every child renderer.
		/// </summary>
		protected void SetEmissionColor(Color color)
		{
			this.SetRendererMaterialColor(color);
			this.SetRenderersMaterialColor(color);
		}

		protected void SetRendererMaterialColor(Color color)
		{
			if (Renderer != null)
			{
				Renderer.material.SetColor("_EmissionColor", color);
			}
		}

		protected void SetRenderersMaterialColor(Color color)
		{
			if (this.ChildrenRenderers != null)
			{
				for (int i = 0; i < this.ChildrenRenderers.Length; i++)
				{
					this.ChildrenRenderers[i].material.SetColor("_EmissionColor", color);
				}
			}
		}

		// 지속
		protected IEnumerator ProcessDuration(float duration, Color color)
		{
			this.SetEmissionColor(color);
			yield return new WaitForSeconds(duration);
			ResetEmissionColor();
			this._coroutineDuration = null;
		}

		// 반복
		protected IEnumerator ProcessRepeative(float duration, float interval, Color color)
		{
			// Trace for duration 1 and interval 0.25: clear at 0.25, color at 0.5, clear at 0.75
			// and color at 1.0; then the loop ends and the color is reset.
			WaitForSeconds waitInterval = new WaitForSeconds(interval);

			float elapsedTime = 0.0f;
			bool isSet = false;
			while (elapsedTime < duration)
			{
				yield return waitInterval;

				if (isSet)
				{
					this.SetEmissionColor(color);
				}
				else
				{
					this.SetEmissionColor(Color.clear);
				}

				elapsedTime += interval;

				// 값 변경
				isSet = !isSet;
			}

			ResetEmissionColor();
			this._coroutineRepeative = null;
		}
	}
}
