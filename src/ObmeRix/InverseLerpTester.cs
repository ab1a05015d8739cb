/*
 * Each frame, writes a signed value, its dead-zone bounds and the sign-preserving remap of that
 * value between those bounds to a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ObmeRix
{
	public class InverseLerpTester : MonoBehaviour
	{
		public Text Text;

		public float lowerDeadZone;

		public float upperDeadZone = 1;

		[Range(-1, 1)]
		public float value;

		/// <summary>
		/// Kept as a field and cleared at the start of each update, so the text is rebuilt every
		/// frame without allocating a new builder.
		/// </summary>
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

		void Update()
		{
			if (Text != null)
			{
				this.stringBuilder.Clear();
				// Mathf.InverseLerp clamps to 0..1, so magnitudes at or below lowerDeadZone give 0
				// and those at or above upperDeadZone give 1; for example, lower 0.2, upper 1 and
				// value -0.6 give (0.6 - 0.2) / 0.8 = 0.5, and the sign -1 turns that into -0.5.
				float inverse = Mathf.InverseLerp(this.lowerDeadZone, this.upperDeadZone, Mathf.Abs(this.value)) * Mathf.Sign(this.value);

				this.stringBuilder.Append("LowerDeadZone: ");
				this.stringBuilder.AppendLine(this.lowerDeadZone.ToString());

				this.stringBuilder.Append("UpperDeadZone: ");
				this.stringBuilder.AppendLine(this.upperDeadZone.ToString());

				this.stringBuilder.Append("Value: ");
				this.stringBuilder.AppendLine(this.value.ToString());

				this.stringBuilder.Append("InverseLerpValue: ");
				this.stringBuilder.Append(inverse.ToSelectString());

				this.Text.text = this.stringBuilder.ToString();
			}
		}
	}
}
