using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the card panels of a home page: they fly in to their places when the page opens, and
/// when one is tapped the others slide away while the tapped one comes forward. A move can be
/// stopped or skipped to its end.
/// </summary>
public class MyPageCardPanelAnimation : MonoBehaviour
{
    private const float APPEAR_TIME = 0.3f;
    private const float APPEAR_OFFSET_Y = -600f;
    private const float CLICK_TIME = 0.2f;
    private const float ESCAPE_OFFSET_X = 1200f;
    private const float TILT_ANGLE = 4f;

    private readonly List<GameObject> _panels = new List<GameObject>();
    private Vector3[] _defaultPositions = new Vector3[0];
    private Coroutine _moveCoroutine;
    private readonly List<KeyValuePair<Transform, Vector3>> _moveTargets = new List<KeyValuePair<Transform, Vector3>>();

    public bool IsCardMoving { get; private set; }

    public void SetCardPanelList(GameObject[] panels)
    {
        _panels.Clear();
        _panels.AddRange(panels);
    }

    public void PanelClear()
    {
        StopMove();
        _panels.Clear();
    }

    /// <summary>The places the panels rest at, in panel order.</summary>
    public void UpdateCardPanelDefaultPosition(Vector3[] positions)
    {
        _defaultPositions = positions;
    }

    /// <summary>Tilts each panel slightly, alternately left and right.</summary>
    public void SetCardPanelAngle()
    {
        for (int i = 0; i < _panels.Count; i++)
        {
            _panels[i].transform.localEulerAngles = new Vector3(0f, 0f, i % 2 == 0 ? TILT_ANGLE : -TILT_ANGLE);
        }
    }

    /// <summary>The panels fly in lit from below to their places (at once when skipped): one faded out when another was tapped shows again.</summary>
    public void StartCardPanelAnimation(bool isSkip)
    {
        StopMove();
        _moveTargets.Clear();
        for (int i = 0; i < _panels.Count; i++)
        {
            _panels[i].GetComponent<UIPanel>().alpha = 1f;
            Vector3 target = DefaultPosition(i);
            _panels[i].transform.localPosition = target + new Vector3(0f, APPEAR_OFFSET_Y, 0f);
            _moveTargets.Add(new KeyValuePair<Transform, Vector3>(_panels[i].transform, target));
        }
        Run(isSkip ? 0f : APPEAR_TIME);
    }

    /// <summary>The tapped panel stays, the others slide out to the side.</summary>
    public void OnClicked(int index, bool isPlaySe = true)
    {
        if (isPlaySe)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        }
        StopMove();
        _moveTargets.Clear();
        for (int i = 0; i < _panels.Count; i++)
        {
            Vector3 target = DefaultPosition(i);
            if (i != index)
            {
                target += new Vector3(i < index ? -ESCAPE_OFFSET_X : ESCAPE_OFFSET_X, 0f, 0f);
            }
            _moveTargets.Add(new KeyValuePair<Transform, Vector3>(_panels[i].transform, target));
        }
        Run(CLICK_TIME);
    }

    /// <summary>Ends the running move with every panel at its destination.</summary>
    public void SkipMoveAnimation()
    {
        if (_moveCoroutine != null)
        {
            StopCoroutine(_moveCoroutine);
            _moveCoroutine = null;
        }
        foreach (KeyValuePair<Transform, Vector3> target in _moveTargets)
        {
            target.Key.localPosition = target.Value;
        }
        IsCardMoving = false;
    }

    /// <summary>Stops the running move where the panels are.</summary>
    public void StopMove()
    {
        if (_moveCoroutine != null)
        {
            StopCoroutine(_moveCoroutine);
            _moveCoroutine = null;
        }
        IsCardMoving = false;
    }

    private Vector3 DefaultPosition(int index)
    {
        return index < _defaultPositions.Length ? _defaultPositions[index] : _panels[index].transform.localPosition;
    }

    private void Run(float time)
    {
        if (time <= 0f || !gameObject.activeInHierarchy)
        {
            SkipMoveAnimation();
            return;
        }
        IsCardMoving = true;
        _moveCoroutine = StartCoroutine(Move(time));
    }

    private IEnumerator Move(float time)
    {
        var starts = new List<Vector3>();
        foreach (KeyValuePair<Transform, Vector3> target in _moveTargets)
        {
            starts.Add(target.Key.localPosition);
        }
        float elapsed = 0f;
        while (elapsed < time)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / time);
            for (int i = 0; i < _moveTargets.Count; i++)
            {
                _moveTargets[i].Key.localPosition = Vector3.Lerp(starts[i], _moveTargets[i].Value, t);
            }
            yield return null;
        }
        _moveCoroutine = null;
        SkipMoveAnimation();
    }
}
