/*
 * Holds a leader mesh prefab given at construction and returns that same object from
 * LoadRootObject, loading nothing itself.
 */
using UnityEngine;

/// <summary>
/// リーダー (クラスキャラクター) のカードの3Dオブジェクト
/// 読み込んだリーダーのメッシュのプレハブを持ち、複製の元として渡す。
/// </summary>
public class ClassCardCreator : CardCreatorBase
{
	private readonly GameObject _rootObject;

	public ClassCardCreator(GameObject rootObject)
	{
		_rootObject = rootObject;
	}

	/// <summary>リーダーのメッシュのプレハブ</summary>
	public GameObject LoadRootObject()
	{
		return _rootObject;
	}
}
