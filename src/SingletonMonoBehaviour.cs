#if UNITY_EDITOR

using UnityEditor;
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    #region UNITY_EDITOR

#if UNITY_EDITOR
    [MenuItem("Edit/Reset Generic Property")]
    public static void Clear()
    {
        _instance = null;
    }
#endif

    #endregion

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));

                if (_instance == null)
                {
                    Debug.LogError(typeof(T) + "is nothing");
                }
            }

            return _instance;
        }
    }

    public static bool IsInstanceEmpty()
    {
        return _instance == null;
    }

    protected bool _isRedy;
    public bool isRedy
    {
        get { return this._isRedy; }
    }

    // コード整理のため、Awake()を追加
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = (T)FindObjectOfType(typeof(T));

            if (_instance == null)
            {

                Debug.LogError(typeof(T) + "is nothing");
            }
        }
    }

}

#else

using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (T)FindObjectOfType(typeof(T));

				if (_instance == null)
				{
					Debug.LogError(typeof(T) + "is nothing");
				}
			}

			return _instance;
		}
	}

	public static bool IsInstanceEmpty()
	{
		return _instance == null;
	}

	protected bool _isRedy;
	public bool isRedy
	{
		get { return this._isRedy; }
	}

	// コード整理のため、Awake()を追加
	private void Awake()
	{
		if (_instance == null)
		{
			_instance = (T)FindObjectOfType(typeof(T));

			if (_instance == null)
			{

				Debug.LogError(typeof(T) + "is nothing");
			}
		}
	}
}

#endif
