/*
 * Base for each battle field. A derived class names its field by FieldId, and the constructor
 * turns that into the additive scene that Build loads and Release unloads. Build resets IsLoadDone
 * and then hands over to the derived BattleFieldBuild. The opening and shake routines are virtual
 * and empty here, and they run on one shared hidden runner object, so callers need no
 * MonoBehaviour of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルの背景 (フィールド) の元
/// フィールドのシーンを作り (BattleFieldBuild)、開幕の演出・揺れ・ギミック・タップとカードを置いたときのエフェクト、
/// BGM を受け持つ。フィールドごとの部品は派生クラスが辞書に登録して使う。
/// </summary>
public abstract partial class BackGroundBase
{
    /// <summary>BGM を指定しないときの値 (バトルの BGM を使う)</summary>
    public const string BGM_NONE = "NONE";

    protected readonly string _bgmId;

    /// <summary>フィールドの番号 (4桁、アセット名に使う)</summary>
    protected string _str3DFieldNo;

    /// <summary>シーンにあるフィールドのルートの名前 (GameObject.Find で探す)</summary>
    protected string _str3DFieldPath;

    protected BattleCamera _battleCamera;

    /// <summary>フィールドのルート</summary>
    public GameObject Field;

    protected GameObject _fieldModel;
    protected GameObject _fieldParticles;

    protected Dictionary<string, GameObject> _fieldObjDictionary = new Dictionary<string, GameObject>();
    protected Dictionary<string, ParticleSystem> _fieldParticleSystemDictionary = new Dictionary<string, ParticleSystem>();
    protected Dictionary<string, Animator> m_FieldAnimatorDictionary = new Dictionary<string, Animator>();

    /// <summary>ギミックごとのタップされた回数</summary>
    protected Dictionary<string, int> _gimicCntDictionary = new Dictionary<string, int>();

    /// <summary>ギミックの SE の名前 (フィールドのルートの AudioList から)</summary>
    public string[] GimicAudioList;

    /// <summary>フィールドの部品がそろったら true (派生クラスが立てる)</summary>
    public bool IsLoadDone { get; protected set; }

    /// <summary>最後にタップされたエリアと位置</summary>
    public int LastTapAreaId { get; private set; }
    public Vector3 LastTapPosition { get; private set; }

    private static FieldCoroutineRunner _runner;

    protected BackGroundBase(string bgmId = BGM_NONE)
    {
        // A null or empty id becomes BGM_NONE, so PlayBgm then picks the battle music.
        _bgmId = string.IsNullOrEmpty(bgmId) ? BGM_NONE : bgmId;
        // FieldId is abstract and is read during base construction, before the derived constructor
        // body runs, so it must not rely on derived fields. FieldId 12 gives "0012" and the scene
        // "bf_0012", and ids above 9999 keep all their digits.
        _str3DFieldNo = FieldId.ToString("0000");
        _str3DFieldPath = "bf_" + _str3DFieldNo;
    }

    public abstract int FieldId { get; }

    /// <summary>フィールドのエフェクトの番号 (普通はフィールドの番号と同じ)</summary>
    public virtual int FieldEffectId => FieldId;

    /// <summary>
    /// フィールドを作る: カメラを覚え、フィールドのシーン (_str3DFieldPath) を足して読み込み、その部品を探し始める
    /// </summary>
    public void Build(BattleCamera battleCamera)
    {
        _battleCamera = battleCamera;
        IsLoadDone = false;
        // The load is not awaited, so BattleFieldBuild runs before the scene's objects exist, and
        // lookups there have to wait for them, for example through ObjectChecker.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(_str3DFieldPath, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        BattleFieldBuild();
    }

    protected abstract void BattleFieldBuild();

    /// <summary>フィールドを片付ける: ルート (派生クラスが GameMgr の下へ移したもの) を消し、Build で足したシーンを下ろす</summary>
    public void Release()
    {
        if (Field != null)
            UnityEngine.Object.Destroy(Field);
        // Unloads by the same scene name that Build loaded, so _str3DFieldPath must not change
        // between the two calls.
        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(_str3DFieldPath);
    }

    /// <summary>読み込むアセットのほかに要るアセット</summary>
    protected virtual List<string> CollectAdditionalAssets()
    {
        return new List<string>();
    }

    public void StartFieldOpening()
    {
        StartFieldCoroutine(RunFieldOpening());
    }

    public void StartFieldShake()
    {
        StartFieldCoroutine(RunFieldShake());
    }

    protected virtual IEnumerator RunFieldOpening()
    {
        yield break;
    }

    protected virtual IEnumerator RunFieldShake()
    {
        yield break;
    }

    protected virtual IEnumerator RunFieldGimic(GameObject obj)
    {
        yield break;
    }

    /// <summary>フィールドをタップしたときのエフェクト (ここではタップを覚える)</summary>
    public virtual void StartFieldTapEffect(int areaId = default(int), Vector3 pos = default(Vector3))
    {
        LastTapAreaId = areaId;
        LastTapPosition = pos;
    }

    /// <summary>フィールドのモデルの下のパーティクルを、パスを名前にして辞書に入れる</summary>
    protected void AddParticleToFieldObjDictionary(string path)
    {
        // _fieldModel must already be set. The path is relative to it; a repeated path overwrites
        // the earlier entry, and a path that isn't found adds nothing.
        Transform particle = _fieldModel.transform.Find(path);
        if (particle != null)
        {
            _fieldObjDictionary[path] = particle.gameObject;
        }
    }

    /// <summary>
    /// path のオブジェクトがシーンに現れるまで interval 秒ごとに探し、見つかったら callback を呼ぶ
    /// </summary>
    public static IEnumerator ObjectChecker(float interval, string path, Action callback)
    {
        // GameObject.Find only sees active objects, and the loop has no time limit: it keeps
        // polling until the object appears or the hosting coroutine is stopped.
        while (GameObject.Find(path) == null)
        {
            yield return new WaitForSeconds(interval);
        }
        if (callback != null)
        {
            callback();
        }
    }

    protected static void StartFieldCoroutine(IEnumerator routine)
    {
        // The runner is created on first use and again whenever Unity has destroyed it, for
        // example with its scene, because a destroyed component compares equal to null.
        if (_runner == null)
        {
            var runnerObject = new GameObject("BackGroundCoroutineRunner");
            _runner = runnerObject.AddComponent<FieldCoroutineRunner>();
        }
        _runner.StartCoroutine(routine);
    }

    private class FieldCoroutineRunner : MonoBehaviour
    {
    }
}
