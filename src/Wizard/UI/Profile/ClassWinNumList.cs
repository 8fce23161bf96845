/*
 * Shows each class's total wins as a label and a bar. Create clones one item per class id 1 to 8
 * from a hidden template and gives each a class sprite; Init, which needs those items, sets each
 * bar relative to the highest win count. ActiveOnlyClass greys every entry except one, and
 * ActivateAll turns the grey off for all.
 */
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard.UI.Profile
{
    /// <summary>
    /// クラスごとの累計勝利数 一覧
    /// </summary>
    public class ClassWinNumList : MonoBehaviour
    {
        /// <summary>
        /// クラスごとの累計勝利数 のプレハブ
        /// </summary>
        [SerializeField]
        private GameObject _partsWinNumItem;

        /// <summary>
        /// 累計勝利数 タイトルラベル
        /// </summary>
        [SerializeField]
        private UILabel _label_title;

        /// <summary>
        /// クラスごとの累計勝利数 一覧を表示するレイヤー
        /// </summary>
        [SerializeField]
        private GameObject _obj_itemListRoot;

        /// <summary>
        /// クラスごとの累計勝利数 一覧
        /// </summary>
        private Dictionary<int, ClassWinNumItem> _itemDict = new Dictionary<int, ClassWinNumItem>();

        //--------------------------------------------------------------------------
        // 生成
        //--------------------------------------------------------------------------
        private void Awake()
        {
            // 複製元のプレハブは非表示にしておく
            this._partsWinNumItem.SetActive(false);
        }

        /// <summary>
        /// クラスごとの累計勝利数 一覧初期化
        /// </summary>
        public void Create()
        {
            this._label_title.text = Data.SystemText.Get("Profile_0013");

            // クラスアイテムを生成して初期化
            GameObject itemListRoot = this._obj_itemListRoot;
            // Ids 1 through 8, the same keys ClassPage uses; the sprite name pads the id, so class
            // 2 gets "profile_time_use_02".
            for (int classId = 1; classId < 9; ++classId) {
                var newClassPageItem = NGUITools.AddChild(itemListRoot, this._partsWinNumItem).GetComponent<ClassWinNumItem>();
                newClassPageItem.gameObject.SetActive(true);
                _itemDict.Add(classId, newClassPageItem);
                
                // 画面確認用に分かりやすい名前に変更
                newClassPageItem.name = "Class_" + classId + "(Clone)";

                // クラスを区別するスプライトを決める
                newClassPageItem.SetSprite("profile_time_use_" + classId.ToString("00"));
            }
        }

        /// <summary>
        /// 累計勝利数 一覧初期化
        /// </summary>
        public void Init()
        {
            var classPrm = GameMgr.GetIns().GetDataMgr().GetClassPrmDictionary();
            // Starting at 1 keeps the division below defined: with every class at zero wins each
            // bar is 0 / 1 = 0.
            int maxValue = 1;
            foreach (var key in this._itemDict.Keys)
            {
                maxValue = Mathf.Max(maxValue, classPrm[key].GetClassCharaWin());
            }

            foreach (var key in this._itemDict.Keys)
            {
                ClassWinNumItem item = this._itemDict[key];
                int winNum = classPrm[key].GetClassCharaWin();
                item.SetWinNumLabel(winNum);
                // Each bar is relative to the leader: wins of 30, 60 and 0 give a maximum of 60
                // and bars of 0.5, 1.0 and 0.
                item.SetWinNumBar((float)winNum / (float)maxValue);
            }
        }

        /// <summary>
        /// 全てのクラスアイテムを通常表示に設定
        /// </summary>
        public void ActivateAll()
        {
            foreach (var item in this._itemDict.Values)
            {
                UIManager.SetObjectToGrey(item.gameObject, false);
            }
        }

        /// <summary>
        /// 指定したクラス以外をグレー表示に設定
        /// </summary>
        public void ActiveOnlyClass(int targetId)
        {
            foreach (var itemClassId in this._itemDict.Keys)
            {
                // Only the matching id stays in colour; an id outside 1 to 8 greys every entry.
                UIManager.SetObjectToGrey(_itemDict[itemClassId].gameObject, itemClassId != targetId);
            }
        }
    }
}
