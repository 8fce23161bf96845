/*
 * Two queries of the card detail panel: a distinct buff list from a given one, and a card's replay
 * buff labels.
 */
using System.Collections.Generic;

/// <summary>
/// カード詳細パネルのうち、リプレイの記録が読む部分: 表示するバフの一覧と、バフの詳細のラベル
/// </summary>
public interface IDetailPanelControl
{
	List<BuffInfo> GetDistinctBuffList(List<BuffInfo> buffInfoList);

	List<NetworkBattleReceiver.ReplayBuffInfoLabel> GetBuffDetailLabel(BattleCardBase card);
}
