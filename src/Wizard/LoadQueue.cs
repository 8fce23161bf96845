/*
 * Queues named groups of asset paths and loads them one group at a time through ResourcesManager,
 * calling a start callback before each load and an end callback after it. StartLoad moves the
 * queue from idle to loading, and LoadNext takes the head entry. When that entry's asynchronous
 * group load completes, EndOneLoad either chains to the next entry or stops. PauseLoad and Clear
 * only set flags, so they take effect when the load in progress finishes. Adding a non-empty ID
 * that is already queued replaces the earlier entry.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;
using static Cute.Toolbox;

namespace Wizard
{
    using static Cute.Toolbox;
    public class LoadQueue
    {
        public delegate void Callback(string id);

        private enum State
        {
            IDLE,
            LOAD
        }

        private class Data
        {
            public string ID { get; private set; }
            public List<string> PathList { get; set; }
            public Callback OnStart { get; set; }
            public Callback OnEnd { get; set; }

            public Data(string id, List<string> pathList, Callback onStart, Callback onEnd)
            {
                ID = id;
                PathList = pathList;
                OnStart = onStart;
                OnEnd = onEnd;
            }
        }

        private readonly List<Data> _loadList = new List<Data>();
        private State _state = State.IDLE;
        public bool IsChangingPauseLoad { get; private set; } = false;
        public bool IsClearing { get; private set; } = false;

        /// <summary>
        /// An entry being loaded has already been removed from _loadList, so the state check is
        /// what keeps this false during a load.
        /// </summary>
        public bool IsEmpty { get { return _loadList.Count <= 0 && _state == State.IDLE; } }

        public void AddToFirst(string id, List<string> pathList, Callback onStart, Callback onEnd)
        {
            Add(true, id, pathList, onStart, onEnd);
        }

        /// <summary>
        /// 들어온 순서대로 로드합니다.
        /// </summary>
        public void AddToLast(string id, List<string> pathList, Callback onStart, Callback onEnd)
        {
            Add(false, id, pathList, onStart, onEnd);
        }

        /// <summary>
        /// 들어온 순서대로 로드합니다.
        /// </summary>
        public void Add(bool isFirst, string id, List<string> pathList, Callback onStart, Callback onEnd)
        {
            // Removing first means a re-added non-empty ID appears once, at its new position; null
            // or empty IDs skip this and can be queued several times.
            Remove(id);

            Data newData = new Data(id, pathList, onStart, onEnd);

            if (isFirst)
                _loadList.Insert(0, newData);
            else
                _loadList.Add(newData);
        }

        /// <summary>
        /// 해당 아이디와 일치하는 로딩을 _loadList에서 제거합니다.
        /// </summary>
        public bool Remove(string id)
        {
            // Returns false for null or empty IDs without scanning; the entry currently loading is
            // no longer in the list and is unaffected.
            return IsValidId(id) && _loadList.RemoveAll(x => x.ID == id) > 0;
        }

        /// <summary>
        /// StartLoad 호출시에 오브젝트가 이미 로드중이면 아무일도 일어나지 않습니다.
        /// PauseLoad 호출 후, 다시 StartLoad하면 계속해서 로드합니다.
        /// </summary>
        public void StartLoad()
        {
            IsChangingPauseLoad = false;

            // A call while loading starts no second chain; it only cancels a pending pause through
            // the reset above.
            if (_state == State.LOAD)
                return;

            _state = State.LOAD;
            LoadNext();
        }

        private void LoadNext()
        {
            if (_loadList.Count <= 0)
            {
                _state = State.IDLE;
                return;
            }

            Data data = _loadList[0];
            // The entry leaves the list before its load begins, so Remove and Clear cannot reach
            // it.
            _loadList.RemoveAt(0);

            //시작시에 onstart 콜백 호출
            data.OnStart?.Invoke(data.ID);


            if (data.PathList != null)
            {
                // Blank paths are dropped, so ["a", "", null] becomes ["a"]; if none remain,
                // EndOneLoad runs at once.
                data.PathList = data.PathList.Where(path => !string.IsNullOrEmpty(path)).ToList();

                if (data.PathList.Count > 0)
                {
                    ResourcesManager.StartCoroutine_LoadAssetGroupAsync(data.PathList, () =>
                    {
                        EndOneLoad(data);
                    }, true);

                    return;
                }
            }

            EndOneLoad(data);
        }

        private void EndOneLoad(Data data)
        {
            // Clearing is checked before pausing; the finished group's assets are released and
            // OnEnd is not called.
            if (IsClearing)
            {
                _state = State.IDLE;
                IsClearing = false;

                if (data.PathList != null)
                    ResourcesManager.RemoveAssetGroup(data.PathList);

                return;
            }

            // Pausing still reports the finished entry through OnEnd but does not chain, so the
            // remaining entries wait for StartLoad.
            if (IsChangingPauseLoad)
            {
                _state = State.IDLE;
                IsChangingPauseLoad = false;
                data.OnEnd?.Invoke(data.ID);
                return;
            }

            data.OnEnd?.Invoke(data.ID);
            // Entries with no usable paths call EndOneLoad directly, so a run of them recurses
            // through LoadNext in one call stack.
            LoadNext();
        }

        /// <summary>
        /// 로딩중인 작업은 로딩 완료 후 중지. StartLoad 호출시에 이어서 진행.
        /// 즉시 모두 멈추고 싶을 경우 Clear 사용
        /// </summary>
        public void PauseLoad()
        {
            // Has no effect while idle.
            if (_state == State.LOAD)
            {
                IsChangingPauseLoad = true;
            }
        }

        /// <summary>
        /// 모든 로딩 삭제.
        /// 로딩 중일 경우 현재 로딩 중인 ID의 다음 ID부터 삭제.
        /// </summary>
        public void Clear()
        {
            // Queued entries go at once, while the entry being loaded runs to completion and is
            // then handled by EndOneLoad.
            _loadList.Clear();

            if (_state == State.LOAD)
            {
                IsClearing = true;
            }
        }

        private static bool IsValidId(string id)
        {
            return !string.IsNullOrEmpty(id);
        }
    }
}
