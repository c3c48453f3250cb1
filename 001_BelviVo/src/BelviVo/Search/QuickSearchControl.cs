/*
 * Gives a search box that runs a by-name portal search in the background after a key release, once
 * at least four characters are typed. It fills the drop-down with the names of the marks found.
 * Each new search cancels the previous token. Results are shown on the UI thread only if their
 * token is still live, so a slower earlier search cannot overwrite a newer one.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Db;

namespace BelviVo.Search
{
    public partial class QuickSearchControl : Panel
    {
        ComboBox _searchterm;
        LanraVia.Search.SearchParameter? _parameter;
        private CancellationTokenSource? _searchCancelTokenSource;

        void SearchTerm_KeyUp(object? sender, KeyEventArgs e)
        {
            // True when the key's name is a substring of "Left", such as the Left key itself.
            if ("Left".Contains(e.Key.ToString()))
            {
                if (_searchterm.Text.Length >= 4)
                {
                    RunSearch(_searchterm.Text);
                }
            }
        }

        /// <summary>
        /// Runs the portal searches added to the search and gives their results.
        /// </summary>
        static Task<LanraVia.Portal.SearchResults> QuickSearch(LanraVia.Portal.MultiSearch search)
        {
            return search.AsyncSearchAllJobs();
        }

        public void RunSearch(string searchtermy)
        {
            var dow = this;
            if (_searchCancelTokenSource != null)
            {
                _searchCancelTokenSource.Cancel();
                _searchCancelTokenSource.Dispose();
            }
            // The token only stops the task from starting if it is already cancelled; a running
            // search still completes, and the check on the UI thread discards its results.
            _searchCancelTokenSource = new CancellationTokenSource();
            var cancellationToken = _searchCancelTokenSource.Token;

            Task.Run(async () =>
            {
                var search = new LanraVia.Portal.MultiSearch();
                search.AddPortalSearch(LanraVia.Portal.eSearchWhere.BYNAME, searchtermy);

                var results = await QuickSearch(search);

                return results;

            }, cancellationToken).ContinueWith((task) =>
            {
                // Faulted or cancelled searches leave the drop-down unchanged.
                if (task.Status == TaskStatus.RanToCompletion)
                {
                    var results = task.Result;

                    // An empty result keeps the previous items instead of clearing them.
                    if (results.HasResult)
                        Application.Instance.Invoke(() =>
                        {
                            // Checked on the UI thread, after any newer RunSearch call has had its
                            // chance to cancel this token.
                            if (!cancellationToken.IsCancellationRequested)
                            {
                                var oldItems = dow._searchterm.Items;
                                oldItems.Clear();
                                foreach (IMarkEx m in results.Marks)
                                {
                                    var s = m.Mark.Name;
                                    oldItems.Add(s);
                                }
                                ((System.Windows.Controls.ComboBox)dow._searchterm.ControlObject).IsDropDownOpen = true;
                            }
                        });
                }
            });
        }

    }
}
