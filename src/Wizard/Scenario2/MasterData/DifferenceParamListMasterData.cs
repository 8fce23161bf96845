/*
 * Collects parameter difference Ids by scanning the raw text for names shaped like
 * scenario_param_diff_<id>.csv, then answers membership queries against that list. No CSV parsing
 * is involved, so matches are found anywhere in the text, including across commas or line breaks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Wizard.Scenario2.MasterData
{
   /// <summary>
   /// アフター用パラメータ差分定義一覧マスターデータ
   /// </summary>
   public class DifferenceParamListMasterData
   {
      /// <summary>
      /// パラメータIdリスト
      /// </summary>
      private readonly IReadOnlyList<string> _paramIds;
      
      /// <summary>
      /// インスタンスを初期化する
      /// </summary>
      /// <param name="originalData">もととなるデータ</param>
      public DifferenceParamListMasterData(string originalData)
      {
         _paramIds = CreateParamIds(originalData);
      }

      /// <summary>
      /// パラメータIdリストを生成する
      /// </summary>
      /// <param name="originalData">もととなるデータ</param>
      /// <returns>パラメータIdリスト</returns>
      private static List<string> CreateParamIds(string originalData)
      {
         var paramIds = new List<string>();
         
         // The lazy group stops at the first following csv, so "scenario_param_diff_ch01.csv"
         // yields "ch01". Every match is kept, duplicates included.
         var regex = new Regex(@"scenario_param_diff_(.+?).csv");
         foreach (Match match in regex.Matches(originalData))
         {
            paramIds.Add(match.Groups[1].Value);
         }

         return paramIds;
      }
      
      /// <summary>
      /// パラメータIdが存在するかを返す
      /// </summary>
      /// <param name="id">パラメータId</param>
      /// <returns>パラメータIdが存在するかの結果</returns>
      public bool Contains(string id)
      {
         // This is a linear scan using ordinal string equality. Text with no matches gives an
         // empty list, so every query then returns false.
         return _paramIds.Any(x => x == id);
      }
   }
}
