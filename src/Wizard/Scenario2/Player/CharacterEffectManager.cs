/*
 * Keeps one CharacterEffect per define-data id, creating it under this object on first request and
 * returning the cached one afterwards. New effects start inactive, take this object's layer, and
 * get their followee from the define data. EffectBases returns a fresh array copy of the values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
    public class CharacterEffectManager : MonoBehaviour
    {
        [SerializeField] private CharacterEffect _characterEffectPrefab;

        public event Action<CharacterEffectBase> OnChangeFollowee;

        private readonly Dictionary<string, CharacterEffect> _effectDict = new Dictionary<string, CharacterEffect>();
        public IReadOnlyList<CharacterEffectBase> EffectBases { get { return _effectDict.Values.ToArray(); } }

        public void Init()
        {
            // do nothing.
        }

        public CharacterEffect CreateOrGetEffect(CharacterEffectDefineData defineData, GameObject contentPrefab)
        {
            var effectId = defineData.Id;
            CharacterEffect existingEffect;
            // A repeated id returns the cached effect, and the contentPrefab passed this time is
            // ignored.
            if (_effectDict.TryGetValue(effectId, out existingEffect))
                return existingEffect;

            var effect = CreateEffect(defineData, this.gameObject, _characterEffectPrefab, contentPrefab);
            // Adds the manager event's handlers as they are at this moment; handlers subscribed to
            // the manager later are not forwarded to this effect.
            effect.OnChangeFollowee += this.OnChangeFollowee;
            effect.gameObject.SetActive(false);
            effect.SetLayer(this.gameObject.layer);
            // Called after the subscription above, so the followee change it raises reaches those
            // handlers.
            effect.SetFolloweeCharacter(defineData.FolloweeCharacterId);
            _effectDict.Add(effectId, effect);
            return effect;
        }

        private static CharacterEffect CreateEffect(
            CharacterEffectDefineData defineData, GameObject parent,
            CharacterEffect wrapperPrefab, GameObject contentPrefab)
        {
            var effect = NGUITools.AddChild(parent, wrapperPrefab.gameObject).GetComponent<CharacterEffect>();
            effect.name = defineData.Id;
            effect.Init(defineData.FadeOutTime, contentPrefab);
            return effect;
        }

        public void SetLayer(int layer)
        {
            this.gameObject.SetLayer(layer, true);
        }
    }
}
