using LitJson;

public static partial class JsonDataExtension
{
	/// <summary>
	/// The value under a key, read as the type asked for (int, long, double, bool, string or
	/// JsonData itself); defaultValue when the data is no object or lacks the key, or for another
	/// type.
	/// </summary>
	public static T GetValueOrDefault<T>(this JsonData data, string key, T defaultValue)
	{
		JsonData value;
		if (!data.TryGetValue(key, out value))
		{
			return defaultValue;
		}
		object result;
		if (typeof(T) == typeof(int)) result = value.ToInt();
		else if (typeof(T) == typeof(long)) result = value.ToLong();
		else if (typeof(T) == typeof(double)) result = value.ToDouble();
		else if (typeof(T) == typeof(bool)) result = value.ToBoolean();
		else if (typeof(T) == typeof(string)) result = value == null ? null : value.ToString();
		else if (typeof(T) == typeof(JsonData)) result = value;
		else return defaultValue;
		return (T)result;
	}
}
