/*
 * Computes a ulong hash of a card's skill content so cached results can be matched to cards with
 * the same skills. A card's hash combines the sum of its skill hashes with a hash of its skill
 * apply information, each scaled by a prime. The version argument decides which parts are
 * included, so a stored hash only compares equal when recomputed with the version it was made
 * with. All sums and products are ulong and wrap around on overflow.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// カードのスキル内容のであるのハッシュ計算
    /// キャッシュでスキル内容の一致判定に使用する
    /// </summary>
    public static class CardSkillHashUtility
    {
        // アルゴリズムを更新した時は以下の値を変更する
        // 過去バージョンでも実行されるコードは決して削除しない
        // （キャッシュファイル内のハッシュ値算出のバージョンが混在しているから）
        public static int NEWEST_CARD_SKILL_HASH_VERSION = 1;

        /// <summary>
        /// Example: a collection hash of 1 and an apply-information hash of 2 give 1 * 2591 + 2 *
        /// 131 = 2853.
        /// </summary>
        public static ulong GetSkillHash(BattleCardBase card,int skillHashVersion)
        {
            ulong hash = 0UL;
            hash += GetSkillCollectionHash(card.Skills) * 2591UL;
            hash += GetSkillApplyInformationHash(card.SkillApplyInformation,skillHashVersion) * 131UL;
            return hash;
        }

        // SkillCollectionのハッシュ値を取得
        // SkillCollectionは定型値から生成されるときREADONLY扱いになる
        // Readonlyのとき、SkillCollectionに所属している各SkillBaseの順番はなんらかの理由で変化している可能性がある
        // 要素に変化がない限り、順番によって値が変化したくないので特殊な計算式を入れてある
        private static ulong GetSkillCollectionHash(SkillCollectionBase skillCollection)
        {
            ulong hash = 0UL;
            // Adding the per-skill hashes makes the result independent of skill order; a skill
            // that appears twice adds its hash twice.
            foreach (var skill in skillCollection)
            {
                hash += GetSingleSkillBaseHash(skill);
            }
            return hash;
        }

        // デバッグを簡単にするためにスキルのハッシュ値をテキストで取得する
        // デバッグ用なので一文字ずつ差異のわかるように長めに取る
        public static List<string> GetSingleSkillHashStringList(SkillCollectionBase skillCollection)
        {
            // Returns null when the collection has no skills, because the list only exists once
            // AddElementToList creates it.
            List<string> hashList = null;
            foreach (var skill in skillCollection)
            {
                hashList = AIParamQuery.AddElementToList(GetSingleSkillBaseHash(skill).ToString(), hashList, false);
            }
            return hashList;
        }

        public static ulong GetSingleSkillBaseHash(SkillBase skill)
        {
            ulong hash = 0UL;
            var skillBuildInfo = skill.SkillPrm.buildInfo;
            // A negative int hash code is sign-extended when cast to ulong, then the product wraps
            // modulo 2^64.
            hash += ((ulong) skillBuildInfo._type.GetHashCode()) * 6007UL;
            hash += ((ulong) skillBuildInfo._timing.GetHashCode()) * 17UL;
            hash += ((ulong) skillBuildInfo._option.GetHashCode()) * 47UL;
            // Conditions are joined with "&" in list order, so unlike skill order, a change in
            // condition order changes the hash.
            string conditionString = "";
            for (int conditionIndex = 0; conditionIndex < skillBuildInfo._parsedConditionNew.Count; conditionIndex++)
            {
                var condition = skillBuildInfo._parsedConditionNew[conditionIndex];
                if (conditionIndex > 0)
                {
                    conditionString += "&";
                }
                conditionString += condition;
            }

            hash += ((ulong)conditionString.GetHashCode()) * 107UL;

            string targetString = "";
            for (int targetIndex = 0; targetIndex < skillBuildInfo._parsedTargetNew.Count; targetIndex++)
            {
                var target = skillBuildInfo._parsedTargetNew[targetIndex];
                if (targetIndex > 0)
                {
                    targetString += "&";
                }
                targetString += target;
            }
            hash += ((ulong)targetString.GetHashCode()) * 227UL;
            return hash;
        }

        private static ulong GetSkillApplyInformationHash(ISkillApplyInformation skillApplyInformation,int version)
        {
            ulong hash = 0UL;
            // Version 0 contributes nothing here; version 1 and above add the repeat-skill timing
            // hash.
            if (version >= 1)
            {
                hash += GetRepeatSkillTimingInfoHash(skillApplyInformation.RepeatSkillTimingList);
            }
            return hash;
        }

        private static ulong GetRepeatSkillTimingInfoHash(List<RepeatSkillInfo> repeatSkillInfoList)
        {
            ulong hash = 0UL;
            // A null or empty list contributes 0.
            if (repeatSkillInfoList == null || repeatSkillInfoList.Count <= 0)
            {
                return hash;
            }
                
            for (int i = 0; i < repeatSkillInfoList.Count; i++)
            {
                var info = repeatSkillInfoList[i];
                hash += (ulong) info.Timing.GetHashCode() * 37UL;
                hash += (ulong) info.Target.GetHashCode() * 67UL;
                hash += GetSingleSkillBaseHash(info.Skill);
                // A pending removal reservation adds a fixed 127, so it changes the hash even when
                // every other field matches.
                hash += (ulong) (info.IsRemoveReservation ? 127 : 0);
            }

            return hash;
        }
    }
}
