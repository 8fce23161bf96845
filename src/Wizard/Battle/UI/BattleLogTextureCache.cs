/*
 * Keeps a static cache of header textures for battle log entries: card entries keyed by card id
 * and evolve flag, and class entries keyed by player side and evolve flag. CacheTexture finds or
 * creates an entry. A new entry registers the target UITexture as a listener and starts a load
 * through DetailPanelControl, whose callback stores the texture on the entry and pushes it to the
 * listeners still registered. The GetCached methods read the stored texture back by the same keys
 * and return null until that load has finished. Clear releases every entry, so later requests
 * start new loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Wizard.Battle.UI
{
    public static class BattleLogTextureCache
    {
        /// <summary>
        /// Each (card id, evolve flag) pair appears at most once, because CacheTextureCard looks
        /// for an existing entry before adding one.
        /// </summary>
        private static List<CachedTextureCard> _cachedTextureCard = new List<CachedTextureCard>();
        /// <summary>
        /// Keyed by (isPlayer, isEvolve); CacheTextureClass adds an entry only when no entry with
        /// that key exists.
        /// </summary>
        private static List<CachedTextureClass> _cachedTextureClass = new List<CachedTextureClass>();

        public class CachedTextureBase
        {
            /// <summary>
            /// Stays null until OnLoadEnd runs, so lookups made while a load is pending return
            /// null.
            /// </summary>
            public UnityEngine.Texture _tex;
            /// <summary>
            /// Created on the first add, and set back to null after notification or OnDestroy, so a
            /// later add starts a new list.
            /// </summary>
            private System.Collections.Generic.List<UITexture> _onLoadEndListener;

            /// <summary>
            /// Drops the references to waiting UITextures. A load that finishes after Clear still
            /// stores its texture on the detached entry but sets no target.
            /// </summary>
            public void OnDestroy()
            {
                if (null != _onLoadEndListener)
                {
                    int i = 0;
                    for (int count = _onLoadEndListener.Count; i < count; i++)
                    {
                        _onLoadEndListener[i] = null;
                    }
                    _onLoadEndListener = null;
                }
            }

            public void AddOnLoadEndListener(UITexture tex)
            {
                if (_onLoadEndListener == null)
                {
                    _onLoadEndListener = new List<UITexture>();
                }
                _onLoadEndListener.Add(tex);
            }

            /// <summary>
            /// Null slots are skipped. The list is dropped after one pass, so each registered
            /// listener is notified once.
            /// </summary>
            void NotifyLoadEnd(UnityEngine.Texture tex)
            {
                if (_onLoadEndListener != null)
                {
                    int i = 0;
                    for (int count = _onLoadEndListener.Count; i < count; i++)
                    {
                        if (null == _onLoadEndListener[i])
                        {
                            continue;
                        }
                        _onLoadEndListener[i].mainTexture = tex;
                    }
                    _onLoadEndListener = null;
                }
            }

            /// <summary>
            /// The texture is stored before listeners are notified, so lookups made from a notified
            /// target already see it.
            /// </summary>
            public virtual void OnLoadEnd(UnityEngine.Texture tex)
            {
                _tex = tex;
                NotifyLoadEnd(tex);
            }
        }

        public class CachedTextureCard : CachedTextureBase
        {
            public int _cardID;
            public bool _isEvolve;
            /// <summary>
            /// Holds callbacks from requests that arrived while the load was pending; the first
            /// requester's callback is run by the load delegate instead.
            /// </summary>
            private System.Action _onLoaded;

            public void AddOnLoad(System.Action onLoaded)
            {
                _onLoaded += onLoaded;
            }

            public override void OnLoadEnd(UnityEngine.Texture tex)
            {
                base.OnLoadEnd(tex);
                _onLoaded.Call();
                // Cleared after running so each queued callback fires once.
                _onLoaded = null;
            }
        }

        public class CachedTextureClass : CachedTextureBase
        {
            public bool _isPlayer;
            public bool _isEvolve;
        }

        public static void CacheTexture(BattleCardBase card, BattleLogItem.CardTextureOption textureOption, UITexture setTarget, int buffMomentCardId, System.Collections.Generic.List<NewReplayBattleMgr.BattleLogTextureInfo> battleLogTextureInfo)
        {
            if (card == null)
            {
                return;
            }

            // Classes use their own cache, and only ForceEvolution selects the evolved header;
            // every other option gives the normal one.
            if (card.IsClass)
            {
                CacheTextureClass(card, setTarget, textureOption == BattleLogItem.CardTextureOption.ForceEvolution);
            }
            else
            {
                // A buff id that matches neither of the card's ids replaces the card's own texture
                // id. Example: normal 100, foil 101, buff 200 gives 200; buff 101 or -1 falls back
                // to GetCardTextureId.
                int texIndex = (card.BaseParameter.NormalCardId == buffMomentCardId || card.BaseParameter.FoilCardId == buffMomentCardId || buffMomentCardId == -1) ? GetCardTextureId(card, textureOption) : buffMomentCardId;
                // Special skills of NORMAL character type are loaded with the unit flag, like
                // units.
                CacheTextureCard(texIndex, card.IsEvolution, card.IsClass, card.IsUnit || (card.IsSpecialSkill && card.BaseParameter.CharType == CardBasePrm.CharaType.NORMAL), textureOption, setTarget, null, battleLogTextureInfo);
            }
        }

        public static void CacheBishopInformationUITexture(int id, System.Boolean isUnit, UITexture setTarget, System.Action onLoaded)
        {
            // Option Null leaves GetNeedEvolve with the false passed here, so this always uses the
            // non-evolved entry, as GetBishopInformationUICachedTextureCard expects.
            CacheTextureCard(id, false, false, isUnit, BattleLogItem.CardTextureOption.Null, setTarget, onLoaded);
        }

        static void CacheTextureClass(BattleCardBase card, UITexture setTarget, bool isEvolve)
        {
            // A matching entry, loaded or not, only gets the target added as a listener; no second
            // load is started.
            CachedTextureClass notLoadedCached = _cachedTextureClass.FirstOrDefault(c => c._isPlayer == card.IsPlayer && c._isEvolve == isEvolve);
            if (notLoadedCached != null)
            {
                notLoadedCached.AddOnLoadEndListener(setTarget);
                return;
            }

            notLoadedCached = new CachedTextureClass()
            {
                _isPlayer = card.IsPlayer,
                _isEvolve = isEvolve,
                _tex = null,
            };
            notLoadedCached.AddOnLoadEndListener(setTarget);
            _cachedTextureClass.Add(notLoadedCached);

            // Requires the card to be a ClassBattleCardBase; CacheTexture routes only IsClass
            // cards here.
            ClassBattleCardBase classCard = card as ClassBattleCardBase;
            var prm = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(classCard.CharaId);
            DetailPanelControl.LoadClassHeaderTexture(prm.chara_id, setTarget, delegate(UnityEngine.Texture tex)
            {
                notLoadedCached.OnLoadEnd(tex);
            }, isEvolve);
        }

        static void CacheTextureCard(int normalCardId, bool cardIsEvolution, bool cardIsClass, bool cardIsUnit, BattleLogItem.CardTextureOption textureOption, UITexture setTarget, System.Action onLoaded = null, System.Collections.Generic.List<NewReplayBattleMgr.BattleLogTextureInfo> battleLogTextureInfo = null)
        {
            bool isEvolution = GetNeedEvolve(cardIsEvolution, textureOption);

            // The key uses the resolved evolve flag, so a ForceNormal request and a plain normal
            // request for the same id share one entry.
            CachedTextureCard notLoadedCached = _cachedTextureCard.FirstOrDefault(c => c._cardID == normalCardId && c._isEvolve == isEvolution);
            if (notLoadedCached != null)
            {
                // A loaded entry sets the target and runs the callback at once; a pending entry
                // queues both for OnLoadEnd.
                if (notLoadedCached._tex != null)
                {
                    setTarget.mainTexture = notLoadedCached._tex;
                    onLoaded.Call();
                }
                else
                {
                    notLoadedCached.AddOnLoadEndListener(setTarget);
                    notLoadedCached.AddOnLoad(onLoaded);
                }
                return;
            }

            notLoadedCached = new CachedTextureCard()
            {
                _cardID = normalCardId,
                _tex = null,
                _isEvolve = isEvolution,
            };
            notLoadedCached.AddOnLoadEndListener(setTarget);
            // Added before the load starts, so requests made during the load find this entry and
            // queue instead of loading again.
            _cachedTextureCard.Add(notLoadedCached);

            // カードのヘッダーテクスチャを取得します.
            DetailPanelControl.LoadCardHeaderTexture(normalCardId, cardIsUnit, setTarget, isEvolution, true, delegate (UnityEngine.Texture tex)
            {
                // OnLoadEnd runs the callbacks queued by later requests; the next line then runs
                // this first requester's callback, which was never queued.
                notLoadedCached.OnLoadEnd(tex);
                onLoaded.Call();
            }, battleLogTextureInfo);
        }

        /// <summary>
        /// Derives the key the same way CacheTexture does, so the two must change together.
        /// </summary>
        public static UnityEngine.Texture GetCachedTexture(BattleCardBase card, BattleLogItem.CardTextureOption textureOption, int buffMomentCardId)
        {
            if (card.IsClass)
            {
                return GetCachedTextureClass(card.IsPlayer, textureOption == BattleLogItem.CardTextureOption.ForceEvolution);
            }

            if (textureOption == BattleLogItem.CardTextureOption.DestroyedFollower)
            {
                // Destroyed followers are looked up by NormalCardId in the non-evolved entry,
                // bypassing the buff id and GetCardTextureId.
                return GetCachedTextureDestroyedCard(card.BaseParameter.NormalCardId);
            }
            int texIndex = (card.BaseParameter.NormalCardId == buffMomentCardId || card.BaseParameter.FoilCardId == buffMomentCardId || buffMomentCardId == -1) ? GetCardTextureId(card, textureOption) : buffMomentCardId;
            return GetCachedTextureCard(texIndex, GetNeedEvolve(card.IsEvolution, textureOption));
        }

        public static UnityEngine.Texture GetBishopInformationUICachedTextureCard(System.Int32 id)
        {
            return GetCachedTextureCard(id, false);
        }

        /// <summary>
        /// Returns the first match, or null when there is no entry or its load is still pending.
        /// </summary>
        static UnityEngine.Texture GetCachedTextureCard(int cardID, bool isEvolve)
        {
            for (int i = 0, cnt = _cachedTextureCard.Count; i < cnt; i++)
            {
                if (_cachedTextureCard[i]._cardID == cardID && _cachedTextureCard[i]._isEvolve == isEvolve)
                {
                    return _cachedTextureCard[i]._tex;
                }
            }
            return null;
        }

        static UnityEngine.Texture GetCachedTextureDestroyedCard(int cardID)
        {
            for (int i = 0, cnt = _cachedTextureCard.Count; i < cnt; i++)
            {
                if (_cachedTextureCard[i]._cardID == cardID && _cachedTextureCard[i]._isEvolve == false)
                {
                    return _cachedTextureCard[i]._tex;
                }
            }
            return null;
        }

        static UnityEngine.Texture GetCachedTextureClass(bool isPlayer, bool isEvolve)
        {
            for (int i = 0, cnt = _cachedTextureClass.Count; i < cnt; i++)
            {
                if (_cachedTextureClass[i]._isPlayer == isPlayer && _cachedTextureClass[i]._isEvolve == isEvolve)
                {
                    return _cachedTextureClass[i]._tex;
                }
            }
            return null;
        }

        /// <summary>
        /// Each entry is released through OnDestroy before the lists are emptied, so pending loads
        /// lose their targets.
        /// </summary>
        public static void Clear()
        {
            int i = 0;
            for (int cnt = _cachedTextureCard.Count; i < cnt; i++)
            {
                _cachedTextureCard[i].OnDestroy();
            }
            _cachedTextureCard.Clear();

            i = 0;
            for (int cnt = _cachedTextureClass.Count; i < cnt; i++)
            {
                _cachedTextureClass[i].OnDestroy();
            }
            _cachedTextureClass.Clear();
        }

        /// <summary>
        /// Counts pending entries as well as loaded ones.
        /// </summary>
        public static int GetCachedTextureNum()
        {
            return _cachedTextureCard.Count + _cachedTextureClass.Count;
        }

        /// <summary>
        /// An explicit option overrides the card's state: ForceNormal and DestroyedFollower give
        /// false, ForceEvolution gives true, and any other option keeps isEvolveCard. Example: an
        /// evolved card with ForceNormal gives false.
        /// </summary>
        static bool GetNeedEvolve(bool isEvolveCard, BattleLogItem.CardTextureOption textureOption)
        {
            bool ret = isEvolveCard;
            if (BattleLogItem.CardTextureOption.ForceNormal == textureOption)
            {
                ret = false;
            }
            else if (BattleLogItem.CardTextureOption.ForceEvolution == textureOption)
            {
                ret = true;
            }
            else if (BattleLogItem.CardTextureOption.DestroyedFollower == textureOption)
            {
                ret = false;
            }

            return ret;
        }

        static int GetCardTextureId(BattleCardBase card, BattleLogItem.CardTextureOption textureOption)
        {
            // A dead choice-evolution card from before the build info update uses its earlier card
            // id; other cards use NormalCardId.
            int cardId = (card.IsChoiceEvolutionCardBeforeUpdateBuildInfo && card.IsDead) ? card.UpdateBuildInfoBeforeCardId : card.BaseParameter.NormalCardId;

            // For choice-evolution cards, ForceNormal replaces both choices above with BaseCardId.
            if (card.IsChoiceEvolutionCard && textureOption == BattleLogItem.CardTextureOption.ForceNormal)
            {
                cardId = card.BaseParameter.BaseCardId;
            }

            return cardId;
        }
    }
}
