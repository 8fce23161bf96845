/*
 * Builds one candidate card's display data from a JSON entry. Id and name are read directly, the
 * voice id and voice load path come from "voice_id", and the character voice comes from the card
 * master entry for the id. The small and medium thumbnail paths are resolved through the resources
 * manager in both load and fetch forms. An empty "voice_id" leaves VoiceId and VoiceLoadPath
 * empty, so HasVoice is false.
 */
using static Cute.Toolbox;
using LitJson;
using Cute;

namespace Wizard.PopularityVote.Neutral
{
    public class CardInfo
    {
        public int CardId { get; }
        public string Name { get; }

        public string VoiceId { get; }
        public bool HasVoice => VoiceId != string.Empty;

        public string CharacterVoice { get; }
        public bool HasCharacterVoice => CharacterVoice != string.Empty;

        public string VoiceLoadPath { get; }
        public string SmallThumbnailLoadPath { get; }
        public string SmallThumbnailFetchPath { get; }
        public string MediumThumbnailLoadPath { get; }
        public string MediumThumbnailFetchPath { get; }

        public CardInfo(JsonData data)
        {
            CardId = data["card_id"].ToInt();
            Name = data["name"].ToString();

            var tmpVoiceId = data["voice_id"].ToString();
            VoiceId = GetVoiceId(tmpVoiceId);
            VoiceLoadPath = GetVoiceLoadPath(tmpVoiceId);

            var cardParameter = CardMaster.GetInstance().GetCardParameterFromId(CardId);
            CharacterVoice = cardParameter.CardVoice;

            // The final flag picks the fetch form (true) or the load form (false) of the same
            // asset path.
            SmallThumbnailLoadPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath($"{CardId}", Cute.ResourcesManager.AssetLoadPathType.NeutralVoteThumbnail_S, false);
            SmallThumbnailFetchPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath($"{CardId}", Cute.ResourcesManager.AssetLoadPathType.NeutralVoteThumbnail_S, true);
            MediumThumbnailLoadPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath($"{CardId}", Cute.ResourcesManager.AssetLoadPathType.NeutralVoteThumbnail_M, false);
            MediumThumbnailFetchPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath($"{CardId}", Cute.ResourcesManager.AssetLoadPathType.NeutralVoteThumbnail_M, true);
        }

        private static string GetVoiceId(string tmpVoiceId)
        {
            // Prefixes the whole raw id, so "123_1" becomes "vo_123_1".
            return tmpVoiceId != string.Empty ? $"vo_{tmpVoiceId}" : string.Empty;
        }

        private static string GetVoiceLoadPath(string tmpVoiceId)
        {
            if (tmpVoiceId != string.Empty)
            {
                // Drops the last underscore segment: for "123_1", LastIndexOf finds index 3, so
                // the asset name is "vo_123".
                var voiceAssetName = $"vo_{tmpVoiceId.Substring(0, tmpVoiceId.LastIndexOf("_"))}";
                return GameMgr.GetIns().GetSoundMgr().GetVoiceLoadPath(voiceAssetName);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
