/*
 * Base for profile pages: it tracks one active flag and forwards state changes to three callbacks
 * that subclasses register through SetCallback. Until SetCallback runs, SetActive still updates
 * the flag but calls nothing.
 */
using UnityEngine;

namespace Wizard.UI.Profile
{
    /// <summary>
    /// Page用の基底クラス
    /// </summary>
    public class Page : MonoBehaviour
    {
        /// <summary>
        /// Page用デリゲート
        /// </summary>
        /// <param name="isAnimate">アニメーションするか</param>
        /// <param name="beforeClassId">変更前クラスID</param>
        /// <param name="afterClassId">変更後クラスID</param>
        public delegate void DelegatePage(bool isAnimate, int beforeClassId, int afterClassId);

        private DelegatePage _onChangeActive;
        private DelegatePage _onChangeInactive;
        private DelegatePage _onExecuteSetActive;

        private bool _isActive;

        /// <summary>
        /// 状態が変更された時の処理を登録する
        /// </summary>
        /// <param name="onChangeActive">アクティブになった時の処理</param>
        /// <param name="onChangeInactive">非アクティブになった時の処理</param>
        /// <param name="onExecuteSetActive">状態に関係なく無条件で呼ばれる処理</param>
        protected void SetCallback(
            DelegatePage onChangeActive, DelegatePage onChangeInactive, DelegatePage onExecuteSetActive)
        {
            // Registering replaces any earlier set of callbacks.
            this._onChangeActive = onChangeActive;
            this._onChangeInactive = onChangeInactive;
            this._onExecuteSetActive = onExecuteSetActive;

            // The inactive callback runs at once with (false, 0, 0), so the page's visuals start
            // in the inactive state that matches _isActive's default of false.
            if (this._onChangeInactive != null)
            {
                this._onChangeInactive(false, 0, 0);
            }
        }

        /// <summary>
        /// ページの表示状態を切り替える
        /// </summary>
        /// <param name="isActive">表示フラグ</param>
        /// <param name="isAnimate">アニメーションさせるかどうか</param>
        /// <param name="beforeClassId">変更前クラスID</param>
        /// <param name="afterClassId">変更後クラスID</param>
        public void SetActive(bool isActive, bool isAnimate, int beforeClassId, int afterClassId)
        {
            // This callback runs on every call, even when the state is unchanged; the active and
            // inactive callbacks run only when the flag actually flips.
            if (this._onExecuteSetActive != null)
            {
                this._onExecuteSetActive(isAnimate, beforeClassId, afterClassId);
            }

            if (this._isActive == isActive)
            {
                return;
            }

            this._isActive = isActive;

            if (this._isActive)
            {
                if (this._onChangeActive != null)
                {
                    this._onChangeActive(isAnimate, beforeClassId, afterClassId);
                }
            }
            else
            {
                if (this._onChangeInactive != null)
                {
                    this._onChangeInactive(isAnimate, beforeClassId, afterClassId);
                }
            }
        }
    }
}
