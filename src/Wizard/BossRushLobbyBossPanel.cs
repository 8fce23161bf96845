/*
 * Fills one boss panel from BossRushLobbyBossData: life, class icon, class-colored name and the
 * character's skin thumbnail. Initialize stores the data and callback, and the listener added in
 * Start passes the stored data to that callback on click.
 */
using System;
using UnityEngine;
using Cute;
using static Wizard.Data;

namespace Wizard
{
    public class BossRushLobbyBossPanel : MonoBehaviour
    {
        [SerializeField]
        private UILabel _classNameLabel = null;
        [SerializeField]
        private UILabel _life = null;
        [SerializeField]
        private UIButton _button = null;
        [SerializeField]
        private UISprite _classIconSprite = null;
        [SerializeField]
        private UITexture _bossCharaTexture = null;

        private Action<BossRushLobbyBossData> _onClick = null;
        private BossRushLobbyBossData _bossData = null;

        public void Initialize(BossRushLobbyBossData bossData, Action<BossRushLobbyBossData> onClick)
        {
            _classNameLabel.text = bossData.Name;
            _bossData = bossData;
            _onClick = onClick;

            SetBossChara();
        }

        //ボスキャラの設定
        private void SetBossChara()
        {
            //Life
            _life.text = _bossData.Life.ToString();

            //職業アイコン
            _classIconSprite.gameObject.SetActive(true);
            // The class icon sprite name comes from the boss's class.
            _classIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName(_bossData.Class);

            //キャラの名前を表示する
            _classNameLabel.gameObject.SetActive(true);
            _classNameLabel.text = _bossData.Name;

            //色付け処理
            ClassCharaPrm.SetClassLabelSetting(_classNameLabel, _bossData.Class);

            //スキン設定
            var dataMgr = GameMgr.GetIns().GetDataMgr();
            var manager = Toolbox.ResourcesManager;
            // The skin id is looked up from character parameters by CharacterId and turned into a
            // thumbnail asset path, whose loaded texture is shown.
            var  skinid = dataMgr.GetCharaPrmByCharaId(_bossData.CharacterId).skin_id;
            var texturePath = manager.GetAssetTypePath(skinid.ToString(),
                ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail);
            
            _bossCharaTexture.mainTexture = manager.LoadObject(texturePath, true) as Texture;
        }

        void Start()
        {
            // The listener is added once and reads _bossData at click time, so it reports whatever
            // data the latest Initialize stored.
            _button.onClick.Add(new EventDelegate(() =>
            {
                _onClick(_bossData);
            }));
        }
    }
}
