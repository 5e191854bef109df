/*
 * A ListBox that reacts to each new selection by scrolling its inner ScrollViewer back to the left
 * end and asking for a rectangle, set relative to the selected item's container, to be brought
 * into view. Two helper methods walk down the visual tree from the event source. One looks for the
 * WrapPanel that holds the item containers and the other looks for the ScrollViewer. Replacing the
 * items source selects its first item, which sends control through the same selection path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Controls
{
    public class Carousel : ListBox
    {
        private const string MoveForwardPartName = "PART_CarouselForward";
        private const string MoveBackwardPartName = "PART_CarouselBackword";

        public Carousel()
        {
            // Single selection lets the handler treat AddedItems[0] as the one newly chosen item.
            SelectionMode = SelectionMode.Single;
            BorderThickness = new Thickness(0);
        }
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // A change that only removes the selection adds nothing to bring into view, so
            // handling stops here.
            if (e.AddedItems?.Count == 0)
                return;
            var itemsCollectionRoot = ForeachUntilItemsCollection(e.Source as DependencyObject);
            var myScroll = ForeachUntilScrollViewer(e.Source as DependencyObject);
            // Resetting the offset to 0 first means the BringIntoView request below always starts
            // from the left end, not from wherever the previous selection scrolled to.
            if (myScroll is ScrollViewer && (myScroll as ScrollViewer).HorizontalOffset > 0)
                (myScroll as ScrollViewer)?.ScrollToLeftEnd();
            // Containers are matched by DataContext, compared by reference against the newly added
            // item, so the loop finds the element generated for that data object.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(itemsCollectionRoot); i++)
            {
                var child = VisualTreeHelper.GetChild(itemsCollectionRoot, i);

                if (child.GetValue(DataContextProperty) != e.AddedItems[0])
                    continue;
                // The rectangle is in the child's own coordinates, with x equal to half the
                // control width minus the child width divided by 1.4. For example, a 700-wide
                // control and a 140-wide item give x = 350 - 100 = 250, so the span from 250 to
                // 390 units right of the item's left edge is requested.
                var rect = new Rect((((e.Source as FrameworkElement).ActualWidth / 2) - ((child as FrameworkElement).ActualWidth / 1.4)), 0,
(child as FrameworkElement).ActualWidth, (child as FrameworkElement).ActualHeight);
                (child as FrameworkElement).BringIntoView(rect);
                // Only the first matching container is handled.
                return;
            }
        }

        /// <summary>
        /// The search is not exhaustive. At each level it returns the first WrapPanel child;
        /// otherwise it descends into the first child that is not a Rectangle and returns whatever
        /// that branch yields, even when no WrapPanel lies there. A node with no children, or only
        /// Rectangle children, returns itself.
        /// </summary>
        public DependencyObject ForeachUntilItemsCollection(DependencyObject source)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(source); i++)
            {
                var visualChild = VisualTreeHelper.GetChild(source, i);

                if (visualChild is WrapPanel)
                    return visualChild;
                if (!(visualChild is System.Windows.Shapes.Rectangle))
                    return ForeachUntilItemsCollection(visualChild);
            }

            return source;
        }
        /// <summary>
        /// The walk has the same shape as ForeachUntilItemsCollection but stops at a ScrollViewer.
        /// When none is found it returns some other element, which is why the caller checks the
        /// type before scrolling.
        /// </summary>
        public DependencyObject ForeachUntilScrollViewer(DependencyObject source)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(source); i++)
            {
                var visualChild = VisualTreeHelper.GetChild(source, i);

                if (visualChild is ScrollViewer)
                    return visualChild;
                if (!(visualChild is System.Windows.Shapes.Rectangle))
                    return ForeachUntilScrollViewer(visualChild);
            }

            return source;
        }
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // OfType<object>().FirstOrDefault() takes the first element of any non-generic
            // sequence, and an empty or null source sets SelectedItem to null. Setting a non-null
            // item raises a selection change, so OnSelectionChanged scrolls to it.
            SetValue(SelectedItemProperty, newValue?.OfType<object>()?.FirstOrDefault());
        }
    }
}
