namespace Wizard.Battle.View
{
	/// <summary>
	/// カードのボイスの情報 (読み取り専用)。カードのボイスのファイルの ID と、場面ごとのボイス。
	/// </summary>
	public interface IReadOnlyVoiceInfo
	{
		/// <summary>ボイスのファイル (キューシート) の ID</summary>
		string VoiceId { get; }

		/// <summary>
		/// プレイしたときのボイス。fixedUseCostIndex は確定使用したコストの番号、voiceIndex は同じ場面の何番目のボイスか。
		/// ボイスがなければ null。
		/// </summary>
		VoiceAndWaitTime GetPlayVoice(IReadOnlyBattleCardInfo cardInfo, BattlePlayerReadOnlyInfoPair playerInfoPair, int fixedUseCostIndex, int voiceIndex = 0);

		/// <summary>進化したときのボイス</summary>
		VoiceAndWaitTime GetEvolutionVoice();

		/// <summary>攻撃したときのボイス</summary>
		VoiceAndWaitTime GetAttackVoice(bool isEvolution);

		/// <summary>破壊されたときのボイス</summary>
		VoiceAndWaitTime GetDestroyVoice(bool isEvolution, bool isExecutedEarthRite);
	}
}
