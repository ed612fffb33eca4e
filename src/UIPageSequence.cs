using UnityEngine;

/// <summary>
/// Shows one page of Pages at a time and calls OnFinished after the last one.
/// </summary>
public class UIPageSequence : MonoBehaviour
{
    private int currentIndex = 0;
    public GameObject[] Pages;

    /// <summary>
    /// Only the first page starts visible. With no pages assigned, nothing is touched.
    /// </summary>
    void Awake()
    {
        if (Pages != null && Pages.Length > 0)
        {
            foreach (GameObject go in Pages)
            {
                go.SetActive(false);
            }
            Pages[0].SetActive(true);
        }
    }

    public void SkipTo(int page)
    {
        // Index 0 is rejected along with out-of-range values, so this can only jump to page 1 or
        // later.
        if (page < Pages.Length && page > 0)
        {
            Pages[currentIndex].SetActive(false);
            Pages[page].SetActive(true);
            currentIndex = page;            
        }
    }

    public void Next()
    {
        // The post-increment hides the current page before advancing. Stepping past the last page
        // calls OnFinished instead of showing a page; once finished, Next does nothing.
        if (currentIndex >= Pages.Length)
        {
            return;
        }

        Pages[currentIndex++].SetActive(false);

        if (currentIndex < Pages.Length)
        {
            Pages[currentIndex].SetActive(true);
        }
        else
        {
            OnFinished();
        }
    }

    protected virtual void OnFinished() { }
}
