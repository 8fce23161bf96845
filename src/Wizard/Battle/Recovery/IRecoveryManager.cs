using System;
using System.Collections;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// Rebuilds an interrupted battle from its record: the seed and first player, the mulligan,
    /// then the recorded operations one by one (UpdateRecovery), with events at the start and end.
    /// </summary>
    public partial interface IRecoveryManager
    {

        int RandomSeed { get; }

        bool HasMulliganInfo { get; }

        int IdxChangeSeed { get; }

        event Action OnStartRecovery;

        event Action OnEndDataRecovery;

        event Action OnEndRecovery;

        void Setup();

        void RecoveryBeforeMulligan();

        VfxBase RecoveryMulligan(BattlePlayer battlePlayer, BattleEnemy battleEnemy);

        VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine);

        VfxBase UpdateRecovery();
    }
}
