using UnityEngine;

/// <summary>
/// "current / total" page indicator of a paged list, with the dots of the pages.
/// </summary>
public class UIPageIndicator : MonoBehaviour
{
    [SerializeField] private UILabel _pageLabel;
    [SerializeField] private PaginationDots _dots;

    private int _pageCount;
    private int _currentPage;

    /// <summary>Sets the number of pages and the current page (1-based).</summary>
    public void Init(int pageCount, int currentPage)
    {
        _pageCount = pageCount;
        if (_dots != null)
        {
            _dots.Init(pageCount, 16, 26, 1);
        }
        UpdateIndicator(currentPage);
    }

    public void UpdateIndicator(int currentPage)
    {
        _currentPage = Mathf.Clamp(currentPage, _pageCount > 0 ? 1 : 0, _pageCount);
        if (_pageLabel != null)
        {
            _pageLabel.text = _currentPage + "/" + _pageCount;
        }
        if (_dots != null)
        {
            _dots.SetActivePageNumber(_currentPage);
        }
    }
}
