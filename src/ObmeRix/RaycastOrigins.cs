using System;
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 방사형 Raycast로 장애물 파악하기.
	/// </summary>
	[System.Serializable]
	public struct RaycastOrigins
	{
		/// <summary>
		/// Eight points in all: the four corners plus top, bottom, left and right.
		/// </summary>
		public Vector2 topLeft, topRight;
		public Vector2 bottomLeft, bottomRight;
		public Vector2 top, bottom;
		public Vector2 left, right;
	}
}
