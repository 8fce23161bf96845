using LitJson;

public static partial class JsonDataExtension
{
	/// <summary>
	/// キーを指定して LitJson.JsonData から値を取得する
	/// LitJson.JsonData が配列型の場合や、指定キーがない場合は false を返却
	/// </summary>
	/// <param name="data">探査対象の JsonData</param>
	/// <param name="key">探査キー</param>
	/// <param name="value">出力値 キーがない場合は null が返る</param>
	/// <returns>取得に成功した場合は true が返る</returns>
	public static bool TryGetValue(this JsonData data, string key, out JsonData value)
	{
		value = null;
		// Arrays and scalars have no keys, so they report not found instead of throwing from the
		// indexer.
		if(!data.IsObject)return false;

		if(	!data.Keys.Contains(key))return false;

		value = data[key];
		return true;
	}

	/// <summary>
	/// キーを指定して LitJson.JsonData から値を取得する
	/// LitJson.JsonData が配列型の場合や、指定キーがない場合は 指定された defaultValue が返る
	/// </summary>
	/// <param name="data">探査対象の JsonData</param>
	/// <param name="key">探査キー</param>
	/// <param name="defaultValue">指定キーが見つからなかった時に返却する値</param>
	/// <returns>キーに対応した値 存在しなかった場合は defaultValue が返る</returns>
	public static string GetValueOrDefault(this JsonData data, string key, string defaultValue)
	{
		JsonData value;
		// A key that is present but of a different JSON type is not replaced by the default; the
		// conversion is still attempted.
		return data.TryGetValue(key, out value) ? value.ToString() : defaultValue;
	}

	/// <summary>
	/// キーを指定して LitJson.JsonData から値を取得する
	/// LitJson.JsonData が配列型の場合や、指定キーがない場合は 指定された defaultValue が返る
	/// </summary>
	/// <param name="data">探査対象の JsonData</param>
	/// <param name="key">探査キー</param>
	/// <param name="defaultValue">指定キーが見つからなかった時に返却する値</param>
	/// <returns>キーに対応した値 存在しなかった場合は defaultValue が返る</returns>
	public static int GetValueOrDefault(this JsonData data, string key, int defaultValue)
	{
		JsonData value;
		return data.TryGetValue(key, out value) ? value.ToInt() : defaultValue;
	}

	/// <summary>
	/// キーを指定して LitJson.JsonData から値を取得する
	/// LitJson.JsonData が配列型の場合や、指定キーがない場合は 指定された defaultValue が返る
	/// </summary>
	/// <param name="data">探査対象の JsonData</param>
	/// <param name="key">探査キー</param>
	/// <param name="defaultValue">指定キーが見つからなかった時に返却する値</param>
	/// <returns>キーに対応した値 存在しなかった場合は defaultValue が返る</returns>
	public static long GetValueOrDefault(this JsonData data, string key, long defaultValue)
	{
		JsonData value;
		return data.TryGetValue(key, out value) ? value.ToLong() : defaultValue;
	}

	/// <summary>
	/// キーを指定して LitJson.JsonData から値を取得する
	/// LitJson.JsonData が配列型の場合や、指定キーがない場合は 指定された defaultValue が返る
	/// </summary>
	/// <param name="data">探査対象の JsonData</param>
	/// <param name="key">探査キー</param>
	/// <param name="defaultValue">指定キーが見つからなかった時に返却する値</param>
	/// <returns>キーに対応した値 存在しなかった場合は defaultValue が返る</returns>
	public static double GetValueOrDefault(this JsonData data, string key, double defaultValue)
	{
		JsonData value;
		return data.TryGetValue(key, out value) ? value.ToDouble() : defaultValue;
	}

	/// <summary>
	/// キーを指定して LitJson.JsonData から値を取得する
	/// LitJson.JsonData が配列型の場合や、指定キーがない場合は 指定された defaultValue が返る
	/// </summary>
	/// <param name="data">探査対象の JsonData</param>
	/// <param name="key">探査キー</param>
	/// <param name="defaultValue">指定キーが見つからなかった時に返却する値</param>
	/// <returns>キーに対応した値 存在しなかった場合は defaultValue が返る</returns>
	public static bool GetValueOrDefault(this JsonData data, string key, bool defaultValue)
	{
		JsonData value;
		return data.TryGetValue(key, out value) ? value.ToBoolean() : defaultValue;
	}
}
