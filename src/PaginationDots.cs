using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of dots under a paged view, one a page; the current page's dot is lit.
/// </summary>
public class PaginationDots : MonoBehaviour
{
    private const string SPRITE_ACTIVE = "page_dot_on";
    private const string SPRITE_INACTIVE = "page_dot_off";

    [SerializeField] private UISprite _dotOriginal;

    private readonly List<UISprite> _dots = new List<UISprite>();
    private int _dotSize;
    private int _dotInterval;
    private int _depth;
    private int _activePageNumber;

    /// <summary>
    /// Makes one dot a page, dotSize pixels wide, dotInterval apart from centre to centre, drawn
    /// at the depth given. The row is centred on this object.
    /// </summary>
    public void Init(int pageNum, int dotSize, int dotInterval, int depth)
    {
        _dotSize = dotSize;
        _dotInterval = dotInterval;
        _depth = depth;
        if (_dotOriginal != null)
        {
            _dotOriginal.gameObject.SetActive(false);
        }
        ChangePageNum(pageNum);
    }

    public void ChangePageNum(int pageNum)
    {
        foreach (UISprite dot in _dots)
        {
            if (dot != null)
            {
                Destroy(dot.gameObject);
            }
        }
        _dots.Clear();
        for (int i = 0; i < pageNum; i++)
        {
            UISprite dot = _dotOriginal != null
                ? NGUITools.AddChild(gameObject, _dotOriginal.gameObject).GetComponent<UISprite>()
                : NGUITools.AddChild(gameObject).AddComponent<UISprite>();
            dot.gameObject.SetActive(true);
            dot.gameObject.name = "Dot" + (i + 1);
            dot.width = _dotSize;
            dot.height = _dotSize;
            dot.depth = _depth;
            float x = (i - (pageNum - 1) * 0.5f) * _dotInterval;
            dot.transform.localPosition = new Vector3(x, 0f, 0f);
            _dots.Add(dot);
        }
        SetActivePageNumber(Mathf.Clamp(_activePageNumber, pageNum > 0 ? 1 : 0, pageNum));
    }

    /// <summary>Lights the dot of the page (1-based).</summary>
    public void SetActivePageNumber(int pageNumber)
    {
        _activePageNumber = pageNumber;
        for (int i = 0; i < _dots.Count; i++)
        {
            _dots[i].spriteName = (i + 1 == pageNumber) ? SPRITE_ACTIVE : SPRITE_INACTIVE;
        }
    }
}
