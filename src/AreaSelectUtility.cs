/// <summary>
/// Picks the gradient and outline colors of a story chapter's clear label from its clear status,
/// using the two color sets defined here. A label is recolored only for the Cleared and AlreadyRead
/// statuses. The public name prefix and the off/on format strings are only declared here.
/// </summary>
public class AreaSelectUtility
{
    public static readonly string ChapterSelectBtnPathPrefix = "btn_story_select";
    /// <summary>
    /// The {0} placeholder takes a button image name; the off and on variants differ only in
    /// suffix.
    /// </summary>
    public const string BTN_IMAGE_NAME_SUFFIX_OFF = "{0}_off";
    public const string BTN_IMAGE_NAME_SUFFIX_ON = "{0}_on";
    /// <summary>
    /// Each status has a set of three colors: gradient top, gradient bottom and outline effect
    /// color, assigned together.
    /// </summary>
    public static readonly UnityEngine.Color32 CLEAR_LABEL_COLOR_CLEARD_GRADIENT_TOP = new UnityEngine.Color32(255, 245, 161, 255);
    public static readonly UnityEngine.Color32 CLEAR_LABEL_COLOR_CLEARD_GRADIENT_BUTTOM = new UnityEngine.Color32(255, 209, 71, 255);
    public static readonly UnityEngine.Color32 CLEAR_LABEL_COLOR_CLEARD_EFFECT_OUTLINE8 = new UnityEngine.Color32(94, 67, 31, 255);
    public static readonly UnityEngine.Color32 CLEAR_LABEL_COLOR_ALREADY_READ_GRADIENT_TOP = new UnityEngine.Color32(245, 249, 255, 255);
    public static readonly UnityEngine.Color32 CLEAR_LABEL_COLOR_ALREADY_READ_GRADIENT_BUTTOM = new UnityEngine.Color32(190, 218, 242, 255);
    public static readonly UnityEngine.Color32 CLEAR_LABEL_COLOR_ALREADY_READ_EFFECT_OUTLINE8 = new UnityEngine.Color32(60, 73, 96, 255);

    /// <summary>
    /// Any other status, or a status that is neither of the two, leaves the label's current colors
    /// as they are.
    /// </summary>
    public static void SetClearLabelColor(UILabel clearLabel, StoryChapterData.ChapterClearStatus clearState)
    {
        if (clearState == StoryChapterData.ChapterClearStatus.Cleared)
        {
            clearLabel.gradientTop = CLEAR_LABEL_COLOR_CLEARD_GRADIENT_TOP;
            clearLabel.gradientBottom = CLEAR_LABEL_COLOR_CLEARD_GRADIENT_BUTTOM;
            clearLabel.effectColor = CLEAR_LABEL_COLOR_CLEARD_EFFECT_OUTLINE8;
        }
        else if (clearState == StoryChapterData.ChapterClearStatus.AlreadyRead)
        {
            clearLabel.gradientTop = CLEAR_LABEL_COLOR_ALREADY_READ_GRADIENT_TOP;
            clearLabel.gradientBottom = CLEAR_LABEL_COLOR_ALREADY_READ_GRADIENT_BUTTOM;
            clearLabel.effectColor = CLEAR_LABEL_COLOR_ALREADY_READ_EFFECT_OUTLINE8;
        }
    }
}
