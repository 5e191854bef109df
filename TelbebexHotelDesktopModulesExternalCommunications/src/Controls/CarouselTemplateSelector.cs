using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Controls
{
    /// <summary>
    /// Provides a way to choose a <see cref="DataTemplate"/> based on
    /// the data object and the data-bound element.
    /// </summary>
    public class CarouselTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// <see cref="Carousel"/> control.
        /// </summary>
        private Carousel _carousel;

        /// <summary>
        /// Gets or sets a value indicating template of selected item.
        /// </summary>
        public DataTemplate SelectedItemTemplate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating template of left side item.
        /// </summary>
        public DataTemplate LeftItemTemplate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating template of right side item.
        /// </summary>
        public DataTemplate RightItemTemplate { get; set; }

        /// <inheritdoc/>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The carousel is looked up once, from the first container, and cached for every later
            // call on this selector instance.
            if (_carousel == null)
            {
                SetCarouselItem(container);
            }

            if (_carousel.SelectedItem == item)
            {
                return SelectedItemTemplate;
            }

            // Walks ItemsSource in order: meeting the item before the selected entry means it lies
            // left of it, so LeftItemTemplate; meeting the selected entry first means the item
            // comes after it, so RightItemTemplate.
            foreach (var carouselItem in _carousel.ItemsSource)
            {
                if (carouselItem == item)
                {
                    return LeftItemTemplate;
                }
                else if (carouselItem == _carousel.SelectedItem)
                {
                    return RightItemTemplate;
                }
            }

            // Reached when the item is not found in ItemsSource; it then gets the selected look.
            return SelectedItemTemplate;
        }

        /// <summary>
        /// Sets the <see cref="Carousel"/> control.
        /// </summary>
        /// <param name="container">The item dependency object to get the <see cref="Carousel"/> control from.</param>
        private void SetCarouselItem(DependencyObject container)
        {
            _carousel = GetCarousel(container) as Carousel;
        }

        /// <summary>
        /// Gets the <see cref="Carousel"/> control.
        /// </summary>
        /// <param name="container">The item dependency object to get the <see cref="Carousel"/> control from.</param>
        /// <returns>The <see cref="Carousel"/> control.</returns>
        public DependencyObject GetCarousel(DependencyObject container)
        {
            DependencyObject result = VisualTreeHelper.GetParent(container);
            // Matches the exact Carousel type only, so a subclass of Carousel is passed over and
            // the walk keeps climbing.
            if (result.GetType() == typeof(Carousel))
            {
                return result;
            }

            // Recurses one parent at a time until a Carousel is reached.
            return GetCarousel(result);
        }
    }
}
