using System.Collections.Generic;
using Wizard.Battle.View;

/// <summary>
/// The full master data of a skill as the network battle and the replay send it: beside the
/// texts, the frame the hand card shows and how the skill's effect is played.
/// </summary>
public partial class SkillCreator
{
    public partial class SkillBuildInfo
    {
        public string _preprocess;
        public HandCardFrameEffectType _handCardFrameEffectType;
        public List<string> _effectParams;
        public EffectMgr.EngineType _engineType;
        public string _effectId;
        public EffectMgr.MoveType _effectMoveType;
        public EffectMgr.TargetType _effectTargetType;
        public string _voice;

        public SkillBuildInfo(string skill, string timing, string condition, string target, string option, string preprocess,
            HandCardFrameEffectType handCardFrameEffectType, string effectPath, List<string> effectParams, string sePath,
            EffectMgr.EngineType engineType, string effectId, float effectTime, EffectMgr.MoveType effectMoveType,
            EffectMgr.TargetType effectTargetType, string voice)
            : this(skill, timing, condition, target, option)
        {
            _preprocess = preprocess;
            _handCardFrameEffectType = handCardFrameEffectType;
            _effectPath = effectPath ?? "";
            _effectParams = effectParams ?? new List<string>();
            _sePath = sePath ?? "";
            _engineType = engineType;
            _effectId = effectId ?? "";
            _effectTime = effectTime;
            _effectMoveType = effectMoveType;
            _effectTargetType = effectTargetType;
            _voice = voice ?? "";
        }
    }
}

/// <summary>
/// The raw text of a skill option.
/// </summary>
public static class SkillOptionStructRaw
{
    /// <summary>An option with no pieces.</summary>
    public const string EMPTY_LINE = "";
}
