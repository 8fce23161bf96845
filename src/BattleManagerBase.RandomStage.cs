using System.Linq;
using System.Runtime.CompilerServices;

public abstract partial class BattleManagerBase
{
    private static int[] _stageIds;

    /// <summary>
    /// A field picked at random among the battle fields the game has (every field class and the
    /// id it stands for).
    /// </summary>
    protected int CalculationRandomStage()
    {
        if (_stageIds == null)
        {
            _stageIds = typeof(BackGroundBase).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(BackGroundBase).IsAssignableFrom(t))
                .Select(t => ((BackGroundBase) RuntimeHelpers.GetUninitializedObject(t)).FieldId)
                .Distinct()
                .OrderBy(id => id)
                .ToArray();
        }
        if (_stageIds.Length == 0)
            return -1;
        return _stageIds[UnityEngine.Random.Range(0, _stageIds.Length)];
    }
}
