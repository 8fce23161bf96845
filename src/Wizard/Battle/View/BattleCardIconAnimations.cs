/*
 * Keeps a row of icons over a card: status icons taken from flags on the card's
 * SkillApplyInformation, and a white ritual stack icon with a count label shown only while
 * stacking is on and the count is above zero. Each icon is a child GameObject with a UISprite,
 * tracked under its type in _icons, with _iconOrder giving its place in the row and _numberLabels
 * holding any count label; AddSkillIcon and DeleteSkillIcon keep these three in step and call
 * Reposition. The VfxBase methods do not change anything themselves: they wrap the refresh in
 * InstantVfx, so it happens when that effect runs. The other Initialize overload and the
 * Add/Delete methods act at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    /// <summary>
    /// 場のカードの上に並べる状態アイコン (守護・必殺・ドレインなど) と、白の儀式のスタック数のラベル
    /// アイコンは種類ごとに子オブジェクトとして持ち、追加・削除・表示の切り替えを演出として返す。
    /// </summary>
    public class BattleCardIconAnimations : MonoBehaviour
    {
        /// <summary>アイコンを並べる間隔</summary>
        private const float ICON_INTERVAL = 30f;

        /// <summary>カードの状態から出すアイコン: 種類と画像の名前</summary>
        private static readonly string[,] STATUS_ICONS =
        {
            { "guard", "battle_notice_status_01" },
            { "killer", "battle_notice_status_02" },
            { "sneak", "battle_notice_status_03" },
            { "indestructible", "battle_notice_status_04" },
            { "cant_attack", "battle_notice_status_05" },
            { "not_be_debuffed", "battle_notice_status_06" },
            { "drain", "battle_notice_status_07" },
        };

        /// <summary>
        /// This type is not in STATUS_ICONS, so RefreshStatusIcons never touches it; only
        /// RefreshWhiteRitualIcon, DeleteSkillIcon and DeleteUnneededSkillIcons add or remove it.
        /// </summary>
        private const string WHITE_RITUAL_ICON = "white_ritual";

        private BattleCardBase _card;
        private SkillCollectionBase _skills;
        /// <summary>
        /// When false, any refresh removes the white ritual icon. The non-vfx Initialize leaves
        /// this flag at its earlier value.
        /// </summary>
        private bool _isStackWhiteRitual;
        /// <summary>
        /// The last visibility set by ShowIcon or HideIcon; AddSkillIcon applies it, so an icon
        /// added while the row is hidden stays hidden.
        /// </summary>
        private bool _isShow = true;

        /// <summary>種類ごとのアイコン (追加した順)</summary>
        private readonly List<string> _iconOrder = new List<string>();
        /// <summary>
        /// Every key in _iconOrder must also be here, because Reposition looks each one up with the
        /// indexer.
        /// </summary>
        private readonly Dictionary<string, GameObject> _icons = new Dictionary<string, GameObject>();

        /// <summary>アイコンごとの数のラベル (-1 の数はラベルを出さない)</summary>
        private readonly Dictionary<string, UILabel> _numberLabels = new Dictionary<string, UILabel>();

        /// <summary>
        /// Runs immediately and refreshes status icons only.
        /// </summary>
        public void Initialize(BattleCardBase card, SkillCollectionBase skills)
        {
            _card = card;
            _skills = skills;
            RefreshStatusIcons();
        }

        public VfxBase Initialize(BattleCardBase card, SkillCollectionBase collection, bool isStackWhiteRitual)
        {
            return InstantVfx.Create(() =>
            {
                _card = card;
                _skills = collection;
                _isStackWhiteRitual = isStackWhiteRitual;
                RefreshStatusIcons();
                RefreshWhiteRitualIcon();
            });
        }

        /// <summary>
        /// Turns stacking on and refreshes only the white ritual icon; status icons stay as they
        /// are.
        /// </summary>
        public VfxBase InitializeOnlyStack(BattleCardBase card, SkillCollectionBase collection)
        {
            return InstantVfx.Create(() =>
            {
                _card = card;
                _skills = collection;
                _isStackWhiteRitual = true;
                RefreshWhiteRitualIcon();
            });
        }

        /// <summary>
        /// Re-reads the card for both the status icons and the white ritual count.
        /// </summary>
        public VfxBase UpdateLabelNumber()
        {
            return InstantVfx.Create(() =>
            {
                RefreshStatusIcons();
                RefreshWhiteRitualIcon();
            });
        }

        /// <summary>
        /// A replay runs no skills: the card holds the abilities its record lists, and the icons follow.
        /// </summary>
        public VfxBase UpdateSkillIconInReplay(List<int> inplaySkillEffectList, int inductionNumber, bool isEvolve)
        {
            // With no card or no SkillApplyInformation, NullVfx takes the first slot and only the
            // icons refresh. Otherwise the replay update plays first, so the refresh that follows
            // reads the updated flags.
            return SequentialVfxPlayer.Create(
                _card != null && _card.SkillApplyInformation != null ? _card.SkillApplyInformation.UpdateAllSkillEffectInReplay(inplaySkillEffectList, inductionNumber, isEvolve) : NullVfx.GetInstance(),
                InstantVfx.Create(RefreshStatusIcons));
        }

        public VfxBase UpdateWhiteRitualCountLabel()
        {
            return InstantVfx.Create(RefreshWhiteRitualIcon);
        }

        public VfxBase ShowIcon()
        {
            return InstantVfx.Create(() => SetIconsActive(true));
        }

        public VfxBase HideIcon()
        {
            return InstantVfx.Create(() => SetIconsActive(false));
        }

        /// <summary>
        /// アイコンを加える。既にある種類なら画像と数を差し替える。number が負なら数は出さない。
        /// </summary>
        public void AddSkillIcon(string iconType, string iconFileName, int number = -1)
        {
            GameObject icon;
            // An entry whose GameObject has been destroyed compares equal to null in Unity, so it
            // is treated as missing and rebuilt.
            if (!_icons.TryGetValue(iconType, out icon) || icon == null)
            {
                icon = new GameObject(iconType);
                icon.transform.parent = transform;
                icon.transform.localScale = Vector3.one;
                icon.AddComponent<UISprite>();
                _icons[iconType] = icon;
                // Removing before adding keeps one entry per type and moves a rebuilt icon to the
                // end of the row.
                _iconOrder.Remove(iconType);
                _iconOrder.Add(iconType);
            }
            icon.GetComponent<UISprite>().spriteName = iconFileName;
            // For an icon that already exists, only its sprite and number change; it keeps its
            // place in the row.
            SetNumber(iconType, icon, number);
            icon.SetActive(_isShow);
            Reposition();
        }

        public void DeleteSkillIcon(string iconType)
        {
            GameObject icon;
            if (_icons.TryGetValue(iconType, out icon))
            {
                _icons.Remove(iconType);
                _numberLabels.Remove(iconType);
                // All three collections drop the key together, so Reposition never meets a type
                // with no icon.
                _iconOrder.Remove(iconType);
                if (icon != null)
                {
                    Destroy(icon);
                }
                Reposition();
            }
        }

        /// <summary>
        /// カードの今の状態にないアイコンを消す (手札に戻るときなど)
        /// </summary>
        public void DeleteUnneededSkillIcons()
        {
            var needed = new HashSet<string>(GetCurrentStatusIcons());
            if (_isStackWhiteRitual && GetWhiteRitualCount() > 0)
            {
                needed.Add(WHITE_RITUAL_ICON);
            }
            // A copy is iterated because DeleteSkillIcon removes from _iconOrder; enumerating the
            // list itself while it changes would throw.
            foreach (string iconType in _iconOrder.ToArray())
            {
                if (!needed.Contains(iconType))
                {
                    DeleteSkillIcon(iconType);
                }
            }
        }

        private void RefreshStatusIcons()
        {
            var current = new HashSet<string>(GetCurrentStatusIcons());
            // GetLength(0) is the number of rows in the table. An icon already present is not
            // added again, so its sprite and place are left unchanged.
            for (int i = 0; i < STATUS_ICONS.GetLength(0); i++)
            {
                string iconType = STATUS_ICONS[i, 0];
                if (current.Contains(iconType))
                {
                    if (!_icons.ContainsKey(iconType))
                    {
                        AddSkillIcon(iconType, STATUS_ICONS[i, 1]);
                    }
                }
                else if (_icons.ContainsKey(iconType))
                {
                    DeleteSkillIcon(iconType);
                }
            }
        }

        /// <summary>
        /// The flags are read when the sequence is enumerated, and callers put them into a set, so
        /// yield order does not matter.
        /// </summary>
        private IEnumerable<string> GetCurrentStatusIcons()
        {
            if (_card == null || _card.SkillApplyInformation == null)
            {
                yield break;
            }
            ISkillApplyInformation info = _card.SkillApplyInformation;
            if (info.IsGuard) yield return "guard";
            if (info.IsKiller) yield return "killer";
            if (info.IsSneak) yield return "sneak";
            if (info.IsIndestructible) yield return "indestructible";
            if (info.IsCantAttack) yield return "cant_attack";
            if (info.IsNotBeDebuffed) yield return "not_be_debuffed";
            if (info.IsDrain) yield return "drain";
        }

        private int GetWhiteRitualCount()
        {
            if (_card == null || _card.SkillApplyInformation == null)
            {
                return 0;
            }
            return _card.SkillApplyInformation.WhiteRitualCount;
        }

        private void RefreshWhiteRitualIcon()
        {
            int count = GetWhiteRitualCount();
            // Example: stacking on and count 3 gives the icon with label "3"; when the count falls
            // to 0 the icon is deleted.
            if (_isStackWhiteRitual && count > 0)
            {
                AddSkillIcon(WHITE_RITUAL_ICON, "battle_notice_status_white_ritual", count);
            }
            else
            {
                DeleteSkillIcon(WHITE_RITUAL_ICON);
            }
        }

        private void SetNumber(string iconType, GameObject icon, int number)
        {
            UILabel label;
            if (!_numberLabels.TryGetValue(iconType, out label) || label == null)
            {
                // A negative number makes no new label; an existing label is kept but blanked and
                // disabled below.
                if (number < 0)
                {
                    return;
                }
                var labelObj = new GameObject("NumberLabel");
                labelObj.transform.parent = icon.transform;
                label = labelObj.AddComponent<UILabel>();
                _numberLabels[iconType] = label;
            }
            label.text = number < 0 ? "" : number.ToString();
            label.enabled = number >= 0;
        }

        private void SetIconsActive(bool isShow)
        {
            _isShow = isShow;
            foreach (GameObject icon in _icons.Values)
            {
                if (icon != null)
                {
                    icon.SetActive(isShow);
                }
            }
        }

        /// <summary>追加した順に横に並べる</summary>
        private void Reposition()
        {
            // Centres the row on zero. Example: three icons give start = -(2)·30·0.5 = -30, so
            // positions -30, 0 and 30; a single icon sits at 0.
            float start = -(_iconOrder.Count - 1) * ICON_INTERVAL * 0.5f;
            for (int i = 0; i < _iconOrder.Count; i++)
            {
                GameObject icon = _icons[_iconOrder[i]];
                if (icon != null)
                {
                    icon.transform.localPosition = new Vector3(start + i * ICON_INTERVAL, 0f, 0f);
                }
            }
        }
    }
}
