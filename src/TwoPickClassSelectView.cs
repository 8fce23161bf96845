/*
 * Holds Inspector-assigned references to the title, class entries, choice panel, label and
 * buttons, plus two alpha durations; it defines no behavior of its own.
 */
using UnityEngine;

/// <summary>
/// 2PickClassSelectのViewクラス
/// </summary>
public class TwoPickClassSelectView : MonoBehaviour
{
    [SerializeField]
    public NguiObjs TitleObj;
    [SerializeField]
    public NguiObjs[] ClassObjs;
    [SerializeField]
    public GameObject ChoiceBaseObject;
    [SerializeField]
    public UILabel ChoiceClassInfoLabel;
    [SerializeField]
    public UIButton DecideButton;
    [SerializeField]
    public UIButton ImageButton;

    /// <summary>
    /// A value saved on the component in the Inspector overrides each 0.5 default.
    /// </summary>
    [SerializeField]
    public float ThumbnailAlphaDuration = 0.5f;
    [SerializeField]
    public float TwopickClassInfoTextAlphaDuration = 0.5f;
}
