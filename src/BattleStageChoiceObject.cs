/*
 * One stage tile. Init routes the button's click to _onButton and drops any earlier click handler,
 * SettingTexture sets the stage image, and SettingOffSelect shows or hides the overlay that marks
 * the stage off.
 */
using System;
using UnityEngine;

/// <summary>
/// 世界選択ウィンドウのオブジェクト
/// </summary>
public class BattleStageChoiceObject : MonoBehaviour
{
    [SerializeField]
    UIButton _button;

    [SerializeField]
    UITexture _texture;

    [SerializeField]
    GameObject _offObject;

    public Action _onButton;

    public void Init()
    {
        UIEventListener.Get(_button.gameObject).onClick = null;
        UIEventListener.Get(_button.gameObject).onClick += (_g) => {
            _onButton();
        };

    }

    public void SettingOffSelect(bool isOff)
    {
        _offObject.gameObject.SetActive(isOff);
    }

    public void SettingTexture(Texture texture)
    {
        _texture.mainTexture = texture;
    }
}
