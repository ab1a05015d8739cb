/*
 * Holds patrol distance and area size settings, each defaulting to 3.
 */
namespace ObmeRix
{
	public class MonsterPatrolArea : XBehaviour
	{
		public float PatrolMinDistance = 3f;
		public float PatrolMaxDistance = 3f;

		public float PatrolAreaX = 3f;
		public float PatrolAreaY = 3f;
	}
}
