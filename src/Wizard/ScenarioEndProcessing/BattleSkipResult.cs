// The story end steps name the skipped-battle result of DataMgr (SpecialBattleResultType) BattleSkipResult.
global using BattleSkipResult = DataMgr.SpecialBattleResultType;
