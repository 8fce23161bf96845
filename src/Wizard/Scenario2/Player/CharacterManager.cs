/*
 * Keeps one Character per define-data id, instantiating the wrapper prefab under this object on
 * first request and returning the cached instance afterwards. Each new character forwards its
 * position, horizontal-direction and sorting-layer events to the manager's events and takes this
 * object's layer. CharacterBases returns an array copy, so characters added later do not appear in
 * an earlier result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
    public class CharacterManager : MonoBehaviour
    {
        [SerializeField] private Character _characterPrefab;

        public event Action<CharacterBase> OnChangePosition;
        public event Action<CharacterBase> OnChangeHorizontalDirection;
        public event Action<CharacterBase> OnChangeSortingLayer;

        private readonly Dictionary<string, Character> _characterDict = new Dictionary<string, Character>();
        public IReadOnlyList<CharacterBase> CharacterBases { get { return _characterDict.Values.ToArray(); } }

        public void Init()
        {
            // do nothing.
        }

        public Character CreateOrGetCharacter(CharacterDefineData defineData, GameObject contentPrefab)
        {
            var characterId = defineData.Id;
            Character existingCharacter;
            // A repeated id returns the existing character, and the contentPrefab passed this time
            // is ignored.
            if (_characterDict.TryGetValue(characterId, out existingCharacter))
                return existingCharacter;

            var character = CreateCharacter(defineData, this.gameObject, _characterPrefab, contentPrefab);
            // These add the manager events' handlers as they are now; handlers subscribed to the
            // manager afterwards are not forwarded to this character.
            character.OnChangePosition += this.OnChangePosition;
            character.OnChangeHorizontalDirection += this.OnChangeHorizontalDirection;
            character.OnChangeSortingLayer += this.OnChangeSortingLayer;
            character.SetLayer(this.gameObject.layer);
            _characterDict.Add(characterId, character);
            return character;
        }

        private static Character CreateCharacter(CharacterDefineData defineData, GameObject parent,
            Character wrapperPrefab, GameObject contentPrefab)
        {
            var character = NGUITools.AddChild(parent, wrapperPrefab.gameObject).GetComponent<Character>();
            character.name = defineData.Id;
            character.Init(defineData.Id, defineData.GroupId, contentPrefab);
            return character;
        }

        public void SetLayer(int layer)
        {
            this.gameObject.SetLayer(layer, true);
        }
    }
}
