/*
 * Loads the resources that scenario commands need, in batches. Init places a shared cursor,
 * _nextCommand, on the first command, so it must run before either coroutine. FirstLoadCoroutine
 * loads all commands, or the first batch from GetCommandGroups, synchronously. It then calls each
 * command's OnLoadResource and hands that batch to the callback. StartLoad continues from the
 * cursor with smaller asynchronous batches until PauseLoad is called or no commands remain.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
    public class LoadManager : MonoBehaviour
    {
        /// <summary>
        /// Count passed to GetCommandGroups for the first batch; later batches use
        /// LOAD_COMMAND_GROUP_NUM.
        /// </summary>
        private static readonly int FIRST_LOAD_COMMAND_GROUP_NUM = 10;
        private static readonly int LOAD_COMMAND_GROUP_NUM = 5;
        private ResourceManager _resourceManager;
        private CommandManager _commandManager;
        /// <summary>
        /// First command not yet given to a batch; GetCommandGroups advances it through its out
        /// parameter and it becomes null at the end.
        /// </summary>
        private ICommand _nextCommand;
        private bool _isLoadedAll;
        private bool _isPausing;

        public bool IsLoading { get; private set; }

        public void Init(ResourceManager resourceManager, CommandManager commandManager)
        {
            _resourceManager = resourceManager;
            _commandManager = commandManager;
            _nextCommand = _commandManager.FirstCommand;
        }

        public IEnumerator FirstLoadCoroutine(bool isLoadAll, IReadOnlyList<IResourceHandle> additionalHandles, Action<IReadOnlyList<ICommand>> finishCallback)
        {
            IsLoading = true;
            // Marked at once, so a StartLoad during this coroutine does not load every command again.
            _isLoadedAll = isLoadAll;
            IReadOnlyList<ICommand> executeCommandGroup = isLoadAll
                ? _commandManager.Commands
                : _commandManager.GetCommandGroups(_nextCommand, FIRST_LOAD_COMMAND_GROUP_NUM, out _nextCommand);

            var handleList = executeCommandGroup.SelectMany(x => x.ResourceHandles).ToList();
            // Extra handles are loaded in the same batch but belong to no command, so no
            // OnLoadResource runs for them.
            if (additionalHandles != null) handleList.AddRange(additionalHandles);

            if (handleList.Any())
            {
                yield return _resourceManager.LoadSyncCoroutine(handleList);
            }

            foreach (var command in executeCommandGroup)
            {
                command.OnLoadResource.Call();
            }

            IsLoading = false;
            // The callback receives exactly the commands whose resources were just loaded.
            finishCallback.Call(executeCommandGroup);
        }

        public void StartLoad()
        {
            // PauseLoad only sets a flag, and the loop checks it only between batches, so a pause
            // takes effect after the current batch finishes.
            _isPausing = false;
            StartCoroutine(LoadCoroutine());
        }

        public void PauseLoad()
        {
            _isPausing = true;
        }

        private IEnumerator LoadCoroutine()
        {
            // All resources are already loaded when the first load used isLoadAll or an earlier
            // run reached the end.
            if (_isLoadedAll)
            {
                yield break;
            }

            IsLoading = true;
            while (!_isPausing)
            {
                if (_nextCommand == null)
                {
                    // Setting this means every later StartLoad returns at once.
                    _isLoadedAll = true;
                    break;
                }

                var commandGroup = _commandManager.GetCommandGroups(_nextCommand, LOAD_COMMAND_GROUP_NUM, out _nextCommand);
                var handleList = commandGroup.SelectMany(x => x.ResourceHandles).ToList();
                if (handleList.Any())
                {
                    yield return _resourceManager.LoadAsyncCoroutine(handleList);
                }

                foreach (var command in commandGroup)
                {
                    command.OnLoadResource.Call();
                }
            }

            // Also reached after a pause, so IsLoading turns false while batches may still remain.
            IsLoading = false;
        }
    }
}
