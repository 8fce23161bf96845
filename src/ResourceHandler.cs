/*
 * Loads assets through the shared resources manager, with one load per path. A path already loaded
 * runs its callback at once, and a path still loading queues the callback. A new path starts a
 * coroutine whose completion runs each queued callback in order and marks the path loaded.
 * UnloadAll, also run on destroy, releases the loaded paths as one group.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

/// <summary>
/// Cute.Toolboxの管理と非同期で取得・破棄するためのハンドラ
/// </summary>
public class ResourceHandler : MonoBehaviour {
    /// <summary>
    /// 現在ロード中のpath->actionの辞書
    /// </summary>
    private Dictionary<string, List<Action>> _onLoad;
    /// <summary>
    /// すでにロード済みにしたテクスチャのパスが保存されている
    /// </summary>
    private HashSet<string> _loaded;

    public ResourceHandler() {
        _loaded = new HashSet<string>();
        _onLoad = new Dictionary<string, List<Action>>();
    }

    /// <summary>
    /// ロードして、完了時に、アクションを呼び出す
    /// </summary>
    /// <param name="path">テクスチャのパス</param>
    /// <param name="action">ロードしたら実行したい処理</param>
    public void Add(string path, Action action) {
        //ロード済みの場合
        if (_loaded.Contains(path)) {
            action();
            return;
        }

        //現在ロード中の場合
        if (_onLoad.ContainsKey(path)) {
            _onLoad[path].Add(action);
            return;
        }

        _onLoad[path] = new List<Action>();
        _onLoad[path].Add(action);

        //ロード開始
        StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(path, () => {
            for (int i = 0; i < _onLoad[path].Count; ++i) {
                _onLoad[path][i]();
            }
            _onLoad.Remove(path);
            _loaded.Add(path);
        }));
    }

    /// <summary>
    /// これまでにロードしたリソースを全て開放する
    /// </summary>
    public void UnloadAll() {
        // A copy of the set is passed before the set is cleared.
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(new List<string>(_loaded));
        _loaded.Clear();
    }
    
    public void OnDestroy() {
        UnloadAll();
    }
}
