/*
 * Adjusts spawn positions so a box collider does not start inside obstacles. Short raycasts from
 * the candidate point to the left, right and down push it past any obstacle they hit. A second
 * overload first picks a random point inside an area clipped by obstacles, then runs the same
 * push-out.
 */
using UnityEngine;
using UnityUtility;

namespace ObmeRix
{
	public static class SpawnExtension
	{
		/// <summary>
		/// Layer mask passed to every raycast here, so only colliders on the layers it selects
		/// count as obstacles.
		/// </summary>
		private const int PhysicsObstacleMask = 256;

		/// <summary>
		/// 스폰 위치에 다른 콜라이더 박스가 있다면 다른 위치에서 스폰합니다
		/// </summary>
		public static Vector3 GetSpawnPosition(this Vector3 spawnPosition, BoxCollider2D collider2D)
		{
			if (collider2D == null)
			{
				return spawnPosition;
			}

			// Each ray is half the box size, so only obstacles closer than the box's half extent
			// cause a shift. Example: with size x 1 and start x 0, a left hit at x -0.3 gives x =
			// -0.3 + 0.5 + 0.2 = 0.4.
			float m_Distance = 0.2f;
			Vector3 m_Position = spawnPosition - (Vector3)collider2D.offset;

			RaycastHit2D m_HitToLeft = Physics2D.Raycast(m_Position, Vector2.left, collider2D.size.x * 0.5f, PhysicsObstacleMask);
			if (m_HitToLeft.collider != null)
			{
				m_Position.x = m_HitToLeft.point.x + (collider2D.size.x * 0.5f) + m_Distance;
			}

			// Cast from the already shifted point; if both sides hit, the right-side result is
			// written last and wins.
			RaycastHit2D m_HitToRight = Physics2D.Raycast(m_Position, Vector2.right, collider2D.size.x * 0.5f, PhysicsObstacleMask);
			if (m_HitToRight.collider != null)
			{
				m_Position.x = m_HitToRight.point.x - (collider2D.size.x * 0.5f) - m_Distance;
			}

			RaycastHit2D m_HitToDown = Physics2D.Raycast(m_Position, Vector2.down, collider2D.size.y * 0.5f, PhysicsObstacleMask);
			if (m_HitToDown.collider != null)
			{
				m_Position.y = m_HitToDown.point.y + (collider2D.size.y * 0.5f) - collider2D.offset.y + m_Distance;
			}

			return m_Position;
		}

		/// <summary>
		/// Requires a non-null collider, since its offset is read without a check. Each axis bound
		/// starts half the area size from the center and is pulled in to half a box size from any
		/// obstacle hit before the random pick.
		/// </summary>
		public static Vector3 GetSpawnPosition(this Vector3 spawnPosition, Vector2 randomAreaSize, BoxCollider2D collider2D)
		{
			Vector3 m_Position = spawnPosition - (Vector3)collider2D.offset;
			float m_MinX = m_Position.x - (randomAreaSize.x * 0.5f);
			float m_MaxX = m_Position.x + (randomAreaSize.x * 0.5f);
			float m_MinY = m_Position.y - (randomAreaSize.y * 0.5f);
			float m_MaxY = m_Position.y + (randomAreaSize.y * 0.5f);

			RaycastHit2D m_HitToLeft = Physics2D.Raycast(m_Position, Vector2.left, randomAreaSize.x * 0.5f, PhysicsObstacleMask);
			if (m_HitToLeft.collider != null)
			{
				m_MinX = m_HitToLeft.point.x + (collider2D.size.x * 0.5f);
			}

			RaycastHit2D m_HitToRight = Physics2D.Raycast(m_Position, Vector2.right, randomAreaSize.x * 0.5f, PhysicsObstacleMask);
			if (m_HitToRight.collider != null)
			{
				m_MaxX = m_HitToRight.point.x - (collider2D.size.x * 0.5f);
			}

			RaycastHit2D m_HitToUp = Physics2D.Raycast(m_Position, Vector2.up, randomAreaSize.y * 0.5f, PhysicsObstacleMask);
			if (m_HitToUp.collider != null)
			{
				m_MaxY = m_HitToUp.point.y - (collider2D.size.y * 0.5f) - collider2D.offset.y;
			}

			RaycastHit2D m_HitToDown = Physics2D.Raycast(m_Position, Vector2.down, randomAreaSize.y * 0.5f, PhysicsObstacleMask);
			if (m_HitToDown.collider != null)
			{
				m_MinY = m_HitToDown.point.y + (collider2D.size.y * 0.5f) - collider2D.offset.y;
			}

			m_Position.x = RandomEx.Range(m_MinX, m_MaxX);
			m_Position.y = RandomEx.Range(m_MinY, m_MaxY);
			return GetSpawnPosition(m_Position, collider2D);
		}
	}
}
