// Stand-in for the LitJson additions the project's copy had (JsonData.ToInt, ToLong, ToBoolean, ToDouble): each hands on to the LitJson package's own conversions.
using System.Globalization;
using LitJson;

// In the global namespace, as the project's own copy had them on JsonData itself: files that
// name LitJson.JsonData without `using LitJson;` call them too.
public static class JsonDataExtensions
{
	/// <summary>Any number is cut to an int; a string is parsed; a bool gives 1 or 0.</summary>
	public static int ToInt(this JsonData data)
	{
		switch (data.GetJsonType())
		{
			case JsonType.Int: return (int)data;
			case JsonType.Long: return (int)(long)data;
			case JsonType.Double: return (int)(double)data;
			case JsonType.Boolean: return (bool)data ? 1 : 0;
			case JsonType.String: return (int)ParseNumber((string)data);
		}
		return (int)data;
	}

	public static long ToLong(this JsonData data)
	{
		switch (data.GetJsonType())
		{
			case JsonType.Int: return (int)data;
			case JsonType.Long: return (long)data;
			case JsonType.Double: return (long)(double)data;
			case JsonType.Boolean: return (bool)data ? 1L : 0L;
			case JsonType.String: return (long)ParseNumber((string)data);
		}
		return (long)data;
	}

	/// <summary>The member key of an object as a long; defaultValue when it is missing or null.</summary>
	public static long ToLongOrDefault(this JsonData data, string key, long defaultValue)
	{
		if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null)
		{
			return defaultValue;
		}
		return data[key].ToLong();
	}

	public static double ToDouble(this JsonData data)
	{
		switch (data.GetJsonType())
		{
			case JsonType.Int: return (int)data;
			case JsonType.Long: return (long)data;
			case JsonType.Double: return (double)data;
			case JsonType.Boolean: return (bool)data ? 1.0 : 0.0;
			case JsonType.String: return ParseNumber((string)data);
		}
		return (double)data;
	}

	/// <summary>A number is true when not 0; a string is "true"/"false" or a number.</summary>
	public static bool ToBoolean(this JsonData data)
	{
		switch (data.GetJsonType())
		{
			case JsonType.Boolean: return (bool)data;
			case JsonType.Int:
			case JsonType.Long:
			case JsonType.Double: return data.ToDouble() != 0.0;
			case JsonType.String:
				bool b;
				if (bool.TryParse((string)data, out b)) return b;
				return ParseNumber((string)data) != 0.0;
		}
		return (bool)data;
	}

	private static double ParseNumber(string s)
	{
		long l;
		if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
		return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
	}
}
