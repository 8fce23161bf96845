namespace Wizard
{
	/// <summary>
	/// お試し「ナゾナゾ」のデータ
	/// </summary>
	public class PracticePuzzleData
	{
        /// <summary>
        /// グループID
        /// </summary>
        public int GroupdId { get; private set; }

        /// <summary>
        /// 主人公キャラクターIID
        /// </summary>
        public int CharacterId { get; private set; }

        /// <summary>
        /// キャラクター名
        /// </summary>
        public string CharacterName { get; private set; }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// 難易度
        /// </summary>
        public int Difficult { get; private set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(int groupId, int characterId, string characterName, string title, int difficult)
        {
            // Setters are private, so Init is the only way to change these values. GroupdId is the
            // key for restoring the scroll position and for the list request.
            GroupdId = groupId;
            CharacterId = characterId;
            CharacterName = characterName;
            Title = title;
            Difficult = difficult;
        }
    }
}
