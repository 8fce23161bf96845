using System;
using System.Collections;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// For a battle that starts fresh: there is nothing to recover, so each step ends at once and
    /// the recovery events never fire.
    /// </summary>
    public partial class NullRecoveryManager : IRecoveryManager
    {

        public int RandomSeed { get { return 0; } }

        public bool HasMulliganInfo { get { return false; } }

        public int IdxChangeSeed { get { return 0; } }

        public event Action OnStartRecovery { add { } remove { } }

        public event Action OnEndDataRecovery { add { } remove { } }

        public event Action OnEndRecovery { add { } remove { } }

        public void Setup()
        {
        }

        public void RecoveryBeforeMulligan()
        {
        }

        public VfxBase RecoveryMulligan(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
        {
            return NullVfx.GetInstance();
        }

        public VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine)
        {
            return NullVfx.GetInstance();
        }

        public VfxBase UpdateRecovery()
        {
            return NullVfx.GetInstance();
        }
    }
}
