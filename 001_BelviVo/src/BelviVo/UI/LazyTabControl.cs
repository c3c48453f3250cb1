/*
 * Defers building each LazyTabPage's content until that page is selected. Selection changes, from
 * the user or from SelectTabIndex, lead to LoadLazyPageAsync, which calls LazyLoad on the selected
 * page while it reports NeedLazyLoad. Pages are matched by exact runtime type, so a subclass does
 * not match its base type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;

namespace BelviVo.UI
{
  /// <summary>
  /// A TabControl that automatically loads pages lazily when they are selected.
  /// </summary>
  public class LazyTabControl : TabControl
  {
    private List<LazyTabPage> _hiddenPages = new List<LazyTabPage>();

    public LazyTabControl()
    {
      SelectedIndexChanged += OnSelectedIndexChanged;
    }

    #region select tabs

    public void SelectTabIndex(int index)
    {
      if (index >= 0 && index < Pages.Count)
      {
        // Hidden pages are not selected, but the current selection is still checked for loading
        // below.
        if (Pages[index].Visible)
        {
          SelectedIndex = index;
        }
      }

      LoadLazyPageAsync();
    }

    public void SelectPageOfType(Type type)
    {
      LazyTabPage page = FindPageOfType(type);
      // Loads before assigning SelectedPage; a null result is still assigned.
      if (page != null && page.NeedLazyLoad)
      {
        page.LazyLoad();
      }

      SelectedPage = page;
    }

    public LazyTabPage FindPageOfType(Type type)
    {
      for (int i = 0; i < Pages.Count; i++)
      {
        // If the matching page is not a LazyTabPage, this cast throws.
        if (Pages[i].GetType() == type)
        {
          return (LazyTabPage)Pages[i];
        }
      }

      return null;
    }

    public void RefreshPageOfType(Type type)
    {
      LazyTabPage page = FindPageOfType(type);
      if (page != null)
      {
        // Only sets the flag; the page is not reloaded here.
        page.NeedRefresh = true;
      }
    }

    public void SetPageVisibility(Type type, bool visible)
    {
      TabPage page = Pages.FirstOrDefault(p => p.GetType() == type);
      if (page != null)
      {
        page.Visible = visible;
      }
    }
    #endregion

    #region HelperFunctions
    public async Task LoadLazyPageAsync()
    {
      if (SelectedPage is LazyTabPage lazyPage)
      {
        if (lazyPage.NeedLazyLoad)
        {
          lazyPage.LazyLoad();
        }
      }
    }

    private async void OnSelectedIndexChanged(object sender, EventArgs e)
    {
      await LoadLazyPageAsync();
    }
    #endregion
  }
}
