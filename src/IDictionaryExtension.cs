using System.Collections.Generic;

public static class IDictionaryExtension
{
	/// <summary>
	/// IDictionary<TKey, TValue> よりキーを指定して値を取得する
	/// キーが見つからない場合は defaultValue を返す
	/// </summary>
	/// <param name="dic">辞書オブジェクト</param>
	/// <param name="key">キー</param>
	/// <param name="defaultValue">キーが見つからない場合のデフォルトの値</param>
	/// <returns>キーに対応した値 存在しなかった場合は defaultValue が返る</returns>
	public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dic,
		TKey key,
		TValue defaultValue)
	{
		TValue value;
		// A missing key returns defaultValue rather than throwing as the indexer would.
		return dic.TryGetValue(key, out value) ? value : defaultValue;
	}
}
