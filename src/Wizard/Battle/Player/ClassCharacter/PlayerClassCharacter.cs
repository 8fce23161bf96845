/*
 * Picks the class character implementation for one side of the battle and forwards frame, clip and
 * cleanup calls to it. The constructor reads the data manager once and chooses one of six concrete
 * types by side, by 3D skin and by high rank skin. Every public method afterwards delegates to
 * _class, so the chosen object holds all the character state.
 */
using Cute;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
    /// <summary>
    /// プレイヤークラスキャラクタークラス
    /// </summary>
    public class PlayerClassCharacter
    {
        /// <summary>
        /// Assigned by the constructor here; the protected setter also lets a subclass replace the
        /// implementation.
        /// </summary>
        public ClassCharacterBase _class { get; protected set; }

        /// <summary>
        /// コンストラクタ
        /// プレイヤークラスキャラクターを生成します
        /// </summary>
        public PlayerClassCharacter(bool isPlayer)
        {
            DataMgr data = GameMgr.GetIns().GetDataMgr();
            // The 3D skin check comes first, so a 3D skin never reaches a Spine type even when the
            // high rank flag is set.
            if (isPlayer)
            {
                if (data.Is3DSkin(isPlayer))
                {
                    // Only the 3D types take the skin id as an argument; the player Spine types
                    // read it from the data manager through GetSkinId.
                    _class = new Player3dClassCharacter(data.GetPlayerSkinId());
                }
                else
                {
                    if (data.IsHighRankSkinPlayer())
                    {
                        _class = new PlayerHighRankSpineClassCharacter();
                    }
                    else
                    {
                        _class = new PlayerSpineClassCharacter();
                    }
                }
            }
            else
            {
                // The opponent uses the same decision order, with the enemy skin id and the enemy
                // high rank flag.
                if (data.Is3DSkin(isPlayer))
                {
                    _class = new Enemy3dClassCharacter(data.GetEnemySkinId());
                }
                else
                {
                    if (data.IsHighRankSkinEnemy())
                    {
                        _class = new EnemyHighRankSpineClassCharacter();
                    }
                    else
                    {
                        _class = new EnemySpineClassCharacter();
                    }
                }
            }
        }

        /// <summary>
        /// キャラクターを画面外に出します。
        /// </summary>
        public void OutFrame()
        {
            _class.OutFrame();
        }
        /// <summary>
        /// キャラクターを画面内に戻します。
        /// リセットモーションと表情リセットも行います。
        /// </summary>
        public void IntoFrame()
        {
            _class.IntoFrame();
        }
        /// <summary>
        /// 現在の再生クリップの時間を返す
        /// </summary>
        /// <returns></returns>
        public float GetCurrentClipTime()
        {
            // Returns the full length of the current clip, not the elapsed time; the Spine
            // implementation returns 0 when it has no animator.
            return _class.GetCurrentClipTime();
        }
        /// <summary>
        /// 現在の再生クリップが指定クリップかどうか返す
        /// </summary>
        /// <returns></returns>
        public bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType)
        {
            // Compares against the motion's enum name on the implementation's current animator
            // state.
            return _class.GetCurrentClipIsName(motionType);
        }
        /// <summary>
        /// リソースとして作っているモノをすべて破棄する
        /// </summary>
        public void ClearSpineObject()
        {
            // For Spine characters this clears the loaded SpineObject, and does nothing if loading
            // never ran.
            _class.ClearResourceObject();
        }
    }
}
