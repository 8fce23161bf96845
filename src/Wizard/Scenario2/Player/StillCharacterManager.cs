/*
 * Keeps one StillCharacter per id like the other managers, plus a screen-dependent scale. That
 * scale is stored, pushed to every existing character and applied to each new one. Init resets it
 * to 1. CalculateScreenDependentScale derives a scale from the screen aspect and the UI root's
 * manual height, measured against a 1170 by 720 still; the result is meant to be passed to
 * SetScreenDependentScale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
    public class StillCharacterManager : MonoBehaviour
    {
        private static readonly float STILL_WIDTH = 1170f;
        private static readonly float STILL_HEIGHT = 720f;
        private static readonly float STILL_ASPECT = STILL_WIDTH / STILL_HEIGHT;

        [SerializeField] private StillCharacter _stillCharacterPrefab;

        public event Action<CharacterBase> OnChangePosition;
        public event Action<CharacterBase> OnChangeHorizontalDirection;
        public event Action<CharacterBase> OnChangeSortingLayer;

        private readonly Dictionary<string, StillCharacter> _characterDict = new Dictionary<string, StillCharacter>();
        public IReadOnlyList<CharacterBase> CharacterBases { get { return _characterDict.Values.ToArray(); } }

        /// <summary>
        /// Zero until Init runs, so characters created before Init get scale 0.
        /// </summary>
        private float _screenDependentScale;

        public void Init()
        {
            SetScreenDependentScale(1f);
        }

        public StillCharacter CreateOrGetCharacter(CharacterDefineData defineData, GameObject contentPrefab)
        {
            var characterId = defineData.Id;
            StillCharacter existingCharacter;
            if (_characterDict.TryGetValue(characterId, out existingCharacter))
                return existingCharacter;

            var character = CreateCharacter(defineData, this.gameObject, _stillCharacterPrefab, contentPrefab);
            character.OnChangePosition += this.OnChangePosition;
            character.OnChangeHorizontalDirection += this.OnChangeHorizontalDirection;
            character.OnChangeSortingLayer += this.OnChangeSortingLayer;
            character.SetLayer(this.gameObject.layer);
            // New characters pick up the current scale, so they match those scaled earlier.
            character.SetScreenDependentScale(_screenDependentScale);
            _characterDict.Add(characterId, character);
            return character;
        }

        private static StillCharacter CreateCharacter(CharacterDefineData defineData, GameObject parent,
            StillCharacter wrapperPrefab, GameObject contentPrefab)
        {
            var character = NGUITools.AddChild(parent, wrapperPrefab.gameObject).GetComponent<StillCharacter>();
            character.name = defineData.Id;
            character.Init(defineData.Id, defineData.GroupId, contentPrefab);
            return character;
        }

        public void SetLayer(int layer)
        {
            this.gameObject.SetLayer(layer, true);
        }

        public void SetScreenDependentScale(float scale)
        {
            _screenDependentScale = scale;
            foreach (var character in _characterDict.Values)
            {
                character.SetScreenDependentScale(scale);
            }
        }

        public float CalculateScreenDependentScale(float screenAspect)
        {
            // Screens narrower than 1170:720 (aspect 1.625) fit the still's height: a manualHeight
            // of 720 gives 720 / 720 = 1.
            if (screenAspect < STILL_ASPECT)
                return UIManager.GetInstance().UIManagerRoot.manualHeight / STILL_HEIGHT;
            // Wider screens fit the width: a manualHeight of 720 at 16:9 is 1280 units wide, and
            // 1280 / 1170 ≈ 1.094.
            return UIManager.GetInstance().UIManagerRoot.manualHeight * screenAspect / STILL_WIDTH;
        }
    }
}
