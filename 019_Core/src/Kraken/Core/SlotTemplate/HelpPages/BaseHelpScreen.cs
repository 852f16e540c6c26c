/*
 * Abstract help screen that builds its pages from subclass hooks and slides between them as a
 * wrapping carousel. The constructor loads assets, finds the screen's "_Cont" container, asks the
 * subclass for page names and a page for each, and shows only the first. NextPage and PreviousPage
 * tween the current page out and the target page in over TransitionTime, with TranslationComplete
 * ignoring further requests until the incoming tween completes. Stake change events go to the
 * subclass and then to every page; Dispose releases the pages, unloads assets and unhooks the
 * event.
 */
using OpenTK;
using System;
using Kraken.Core.Events;
using System.Collections.Generic;
using Kraken.Core.Platform;
using Kraken.Core.SlotTemplate.Events;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Layout;

namespace Kraken.Core.SlotTemplate.HelpPages
{
    public abstract class BaseHelpScreen : Scene
    {
        protected List<BaseHelpPage> _Pages;
        protected int _PageCounter;
        public bool TranslationComplete;

        protected Container _HelpScreenContainer;

        protected abstract TimeSpan TransitionTime { get; }

        protected abstract void LoadHelpPageAssets();
        protected abstract void UnloadHelpPageAssets();

        protected abstract string[] GetPageNames();

        protected abstract BaseHelpPage NewPageToCreated(string pageName, Vector4 clipper);

        protected abstract void StakeChangedTo(Currency newStake);

        protected readonly Tweener _HelpPageTweener = new Tweener();

        protected BaseHelpScreen()
            : base("HelpReelScene")
        {
            Visible = true;
            // Dispose unhooks with the same method group, so the delegates compare equal and the
            // handler is removed.
            EventsService.HookEvent(DefinedTemplateEvents.StakeEvents.StakeChangedTo, StakeChanged);
            CreateHelpPages();
        }

        public sealed override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
            }
        }

        private void CreateHelpPages()
        {
            LoadHelpPageAssets();
            _HelpScreenContainer = Container.GetContainerByName(Name + "_Cont");
            if (_HelpScreenContainer == null)
            {
                throw new NullReferenceException("There needs to be a Container named \"" + Name + "_Cont\" inside of the \"" + Name + "\" XML");
            }
            // The container's bounds become every page's clip rectangle, so content outside the
            // visible help area stays hidden while pages slide.
            var clipper = _HelpScreenContainer.Bounds;
            string[] pageNames = GetPageNames();
            _Pages = new List<BaseHelpPage>();
            foreach (var pageName in pageNames)
            {
                BaseHelpPage newPage = NewPageToCreated(pageName, clipper);
                // Only the first page starts visible; the others stay hidden until a transition
                // brings them in.
                newPage.Visible = _Pages.Count == 0;
                newPage.SetClipper(clipper);
                _Pages.Add(newPage);
            }
            // Opens navigation now that the pages exist.
            TranslationComplete = true;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        protected virtual void TransitionPage(int previousPageIndex, int nextPageIndex, float nextPageX, float currentPageEndX)
        {
            TranslationComplete = false;

            // The outgoing page comes from _PageCounter, which changes to nextPageIndex only after
            // both tweens have been started.
            Container previousPage = _Pages[_PageCounter].PageContainer;
            Container nextPage = _Pages[nextPageIndex].PageContainer;
            // Places the incoming page beside the screen container on X and keeps its Y; NextPage
            // passes +Width, so the page starts just right of the visible area.
            nextPage.Position = new Vector2(_HelpScreenContainer.Position.X + nextPageX, nextPage.Position.Y);
            _Pages[nextPageIndex].Visible = true;

            _HelpPageTweener.Tween(previousPage, new { Position = new Vector2(_HelpScreenContainer.Position.X + currentPageEndX, previousPage.Y) }, (float)TransitionTime.TotalSeconds, 0, true);
            // Both tweens share one duration, but only the incoming one reopens navigation and
            // hides the outgoing page when it completes.
            _HelpPageTweener.Tween(nextPage, new { Position = new Vector2(_HelpScreenContainer.Position.X, nextPage.Y) }, (float)TransitionTime.TotalSeconds, 0, true).OnComplete(() => OnPageTransitioned(previousPageIndex));

            _PageCounter = nextPageIndex;
        }

        protected virtual void OnPageTransitioned(int previousPageIndex)
        {
            TranslationComplete = true;
            _Pages[previousPageIndex].Visible = false;
        }

        public void PreviousPage()
        {
            // Ignored while a slide is running.
            if (TranslationComplete == false) return;
            int previousPageIndex = _PageCounter;
            int nextPageIndex = _PageCounter - 1;
            // Wraps backward to the last page: with 3 pages at index 0 the target becomes 2.
            if (nextPageIndex < 0)
            {
                nextPageIndex = _Pages.Count - 1;
            }
            TransitionPage(previousPageIndex, nextPageIndex, -_HelpScreenContainer.Width, _HelpScreenContainer.Width);
        }

        public void NextPage()
        {
            if (TranslationComplete == false) return;
            var previousPageIndex = _PageCounter;
            // Modulo wraps forward: with 3 pages at index 2, (2 + 1) % 3 = 0. The new page enters
            // from the right and the old one leaves to the left.
            var nextPageIndex = (_PageCounter + 1) % _Pages.Count;
            TransitionPage(previousPageIndex, nextPageIndex, _HelpScreenContainer.Width, -_HelpScreenContainer.Width);
        }



        public void ExitPages()
        {
            if (TranslationComplete == false) return;
            // Closes the navigation gate so NextPage and PreviousPage stop responding; nothing in
            // this class sets it back to true.
            TranslationComplete = false;
        }

        private void StakeChanged(System.Object obj)
        {
            // The payload is cast straight to Currency, so any other payload type throws
            // InvalidCastException.
            Currency theNewStake = (Currency)obj;
            StakeChangedTo(theNewStake);
            foreach (var helpPage in _Pages)
            {
                helpPage.StakeChangedTo(theNewStake);
            }
        }

        public override void Dispose()
        {
            foreach (var page in _Pages)
            {
                page.Dispose();
            }
            _Pages.Clear();
            _Pages = null;
            base.Dispose();
            UnloadHelpPageAssets();
            EventsService.UnHookEvent(DefinedTemplateEvents.StakeEvents.StakeChangedTo, StakeChanged);
        }
    }
}
