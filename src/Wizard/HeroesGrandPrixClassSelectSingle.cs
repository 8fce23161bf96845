/*
 * A selectable class card in the Heroes Grand Prix class picker. Initialize builds one name label
 * per deck from a template, loads the class thumbnail and wires the select button to pass the
 * class data back. AddRangeResourcePath gives callers the asset paths to load beforehand.
 * StartTransformAnimation moves and scales the card in local space over half a second with its
 * panel raised one step, and FadeOut or FadeIn restore the panel depth while changing alpha.
 */
using Cute;
using System;
using System.Collections.Generic;
using UnityEngine;
// using Wizard.Scripts.Network.Model;  (no such namespace; nothing here used it)

namespace Wizard
{
  public class HeroesGrandPrixClassSelectSingle : MonoBehaviour
  {
    private const float ANIMATION_TIME = 0.5f;

    private const float FADE_OUT_TIME = 0.2f;

    [SerializeField]
    private UIGrid _characterNameLabelGrid;

    [SerializeField]
    private UITexture _characterTexture;

    [SerializeField]
    private GameObject _characterLabelOriginal;

    [SerializeField]
    private UISprite _classIcon;

    [SerializeField]
    private UILabel _className;

    [SerializeField]
    private UIButton _selectButton;

    [SerializeField]
    private UIPanel _panel;

    private int _defaultPanelDepth;

    private Action _onFinishTransAnimation;

    public HeroesGrandPrixDeckSelectClassData Data { get; private set; }

    public bool SelectButtonEnable
    {
      set
      {
        this._selectButton.enabled = value;
      }
    }

    public void Initialize(HeroesGrandPrixDeckSelectClassData data, Action<HeroesGrandPrixDeckSelectClassData> onSelect)
    {
      this.Data = data;
      // The class comes from the first deck's character, so DeckList must hold at least one deck,
      // and all labels are styled with that one class.
      CardBasePrm.ClanType type = (CardBasePrm.ClanType) data.DeckList[0].CharacterData.class_id;
      foreach (HeroesGrandPrixDeckSelectDeckData deck in data.DeckList)
      {
        // Clones copy the template's active state, so the template is hidden only after the loop.
        UILabel nameLabel = NGUITools.AddChild(this._characterNameLabelGrid.gameObject, this._characterLabelOriginal).GetComponent<UILabel>();
        nameLabel.text = deck.CharacterData.chara_name;
        ClassCharaPrm.SetClassLabelSetting(nameLabel, type);
      }
      this._characterTexture.mainTexture = Toolbox.ResourcesManager.LoadObject(HeroesGrandPrixClassSelectSingle.GetClassTexturePath(data, true), true, false) as Texture;
      this._characterNameLabelGrid.Reposition();
      this._characterLabelOriginal.SetActive(false);
      this._classIcon.spriteName = ClassCharaPrm.GetIconSpriteName(type);
      this._className.text = data.DeckList[0].CharacterData._className;
      ClassCharaPrm.SetClassLabelSetting(this._className, type);
      this._selectButton.onClick.Add(new EventDelegate(() => EventExtension.Call<HeroesGrandPrixDeckSelectClassData>(onSelect, data)));
      // Recorded here as the baseline that the animation raises by one and the fades restore.
      this._defaultPanelDepth = this._panel.depth;
    }

    private static string GetClassTexturePath(HeroesGrandPrixDeckSelectClassData data, bool isFetch)
    {
      int deckClassID = data.DeckList[0].Deck.GetDeckClassID();
      // The thumbnail key is the deck's class ID plus 9000, so class ID 3 gives "9003".
      return Toolbox.ResourcesManager.GetAssetTypePath((deckClassID + 9000).ToString(), ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail, isFetch);
    }

    public static void AddRangeResourcePath(HeroesGrandPrixDeckSelectClassData data, List<string> loadList)
    {
      // Lists paths with the fetch flag off: the same thumbnail that Initialize loads with the
      // flag on, plus each deck's character icon.
      loadList.Add(HeroesGrandPrixClassSelectSingle.GetClassTexturePath(data, false));
      foreach (HeroesGrandPrixDeckSelectDeckData deck in data.DeckList)
        loadList.Add(HeroesGrandPrixDeckSingle.GetIconPath(deck.CharacterId, false));
    }

    public void StartTransformAnimation(Vector3 position, Vector3 scale, Action onFinish = null)
    {
      this._onFinishTransAnimation = onFinish;
      this._panel.depth = this._defaultPanelDepth + 1;
      // iTween calls OnFinishTransformAnimation by name on this GameObject when the move ends, so
      // that method name must stay in step; the scale tween uses the same time and has no
      // callback.
      iTween.MoveTo(this.gameObject, iTween.Hash("position", position, "time", ANIMATION_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "OnFinishTransformAnimation", "oncompletetarget", this.gameObject));
      iTween.ScaleTo(this.gameObject, iTween.Hash("scale", scale, "islocal", true, "time", ANIMATION_TIME, "easetype", iTween.EaseType.easeOutExpo));
    }

    private void OnFinishTransformAnimation()
    {
      EventExtension.Call(this._onFinishTransAnimation);
    }

    public void FadeOut()
    {
      this._panel.depth = this._defaultPanelDepth;
      TweenAlpha.Begin(this.gameObject, HeroesGrandPrixClassSelectSingle.FADE_OUT_TIME, 0.0f);
    }

    public void FadeIn()
    {
      this._panel.depth = this._defaultPanelDepth;
      TweenAlpha.Begin(this.gameObject, 0.5f, 1f);
    }
  }
}
