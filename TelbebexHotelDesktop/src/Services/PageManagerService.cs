using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telbebex.Core.Infrastructure;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.Interfaces.UI;

namespace Telbebex.Hotel.Desktop.Services
{
    /// <summary>
    /// The pages open in the Shell's page area and the active one.
    /// </summary>
    public class PageManagerService : BaseViewModel, IPageManagerService
    {
        private readonly ObservableCollection<IPageViewModel> pages = new ObservableCollection<IPageViewModel>();
        private IPageViewModel activePage;

        public IEnumerable<IPageViewModel> Pages => this.pages;

        public IPageViewModel ActivePage
        {
            get { return this.activePage; }
            set
            {
                this.activePage = value;
                this.OnPropertyChanged(nameof(this.ActivePage));
            }
        }

        /// <summary>
        /// Adds the page and makes it active; a page asking to close is removed.
        /// </summary>
        public void Add(IPageViewModel page)
        {
            page.RequestClose += this.OnPageRequestClose;
            this.pages.Add(page);
            this.ActivePage = page;
        }

        public void ActivatePage(string displayName)
        {
            IPageViewModel page = this.pages.FirstOrDefault(p => p.DisplayName == displayName);
            if (page != null)
            {
                this.ActivePage = page;
            }
        }

        /// <summary>
        /// Closes every page through its close command, so each page may still refuse.
        /// </summary>
        public void RemoveAll()
        {
            foreach (IPageViewModel page in this.pages.ToList())
            {
                page.CloseCommand.Execute(null);
            }
        }

        /// <summary>
        /// Removes every page without asking it.
        /// </summary>
        public void ForceRemoveAll()
        {
            foreach (IPageViewModel page in this.pages.ToList())
            {
                this.Remove(page);
            }
        }

        public void RemoveAllButThis(IPageViewModel page)
        {
            foreach (IPageViewModel other in this.pages.Where(p => p != page).ToList())
            {
                this.Remove(other);
            }

            this.ActivePage = page;
        }

        private void OnPageRequestClose(object sender, EventArgs e)
        {
            this.Remove((IPageViewModel)sender);
        }

        private void Remove(IPageViewModel page)
        {
            page.RequestClose -= this.OnPageRequestClose;
            this.pages.Remove(page);
            if (this.ActivePage == page)
            {
                this.ActivePage = this.pages.LastOrDefault();
            }
        }
    }
}
