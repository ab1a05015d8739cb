using ObmeRix.Data;

namespace ObmeRix
{
	/// <summary>
	/// 히트마크의 등급, 레벨에 따른 피해량 계산
	/// </summary>
	public static class HitmarkCalculator
	{
		/// <summary>
		/// 히트마크 피해량 = 기본 피해량 + 등급 추가 피해량 + ((레벨 - 1) * 레벨 당 추가 피해량)
		/// 등급 추가 피해량은 등급(1부터)에 해당하는 값 하나만 적용합니다.
		/// </summary>
		public static int CalculateDamage(HitmarkNames hitmarkName, int grade, int level)
		{
			if (hitmarkName == HitmarkNames.None)
			{
				return 0;
			}

			HitmarkAssetData hitmarkData = AssetManager.FindHitmarkDataClone(hitmarkName);
			if (hitmarkData == null)
			{
				Log.Error("히트마크 데이터를 찾을 수 없어 피해량을 계산할 수 없습니다. {0}", hitmarkName.ToLogString());
				return 0;
			}

			int damage = hitmarkData.Damage;

			// Grade is 1-based. Grade 0, a missing array, or a grade past the array's length adds
			// nothing. For example, Damage 10, GradeAddDamages {2,5,9}, grade 2, level 3 and
			// LevelAddDamage 4 give 10+5+8=23.
			if (grade > 0 && hitmarkData.GradeAddDamages != null && hitmarkData.GradeAddDamages.Length >= grade)
			{
				damage += hitmarkData.GradeAddDamages[grade - 1];
			}

			// Level 1 or below adds no level bonus.
			if (level > 1)
			{
				damage += hitmarkData.LevelAddDamage * (level - 1);
			}

			return damage;
		}
	}
}
