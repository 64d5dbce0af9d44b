// Stand-in for the CarouselView.FormsPlugin package (CarouselViewControl), which NuGet does not
// serve. It holds only the members the app sets, binds or reads; showing the slides is the
// renderer's work, done here by the stand-in host.
using System;
using System.Collections;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Carries no data in this stub, whereas the plugin's event arguments report the newly selected
    /// position.
    /// </summary>
    public class PositionSelectedEventArgs : EventArgs
    {
    }

    public class CarouselViewControl : View
    {
        public static readonly BindableProperty InfiniteScrollingProperty = BindableProperty.Create(nameof(InfiniteScrolling), typeof(bool), typeof(CarouselViewControl), false);
        public static readonly BindableProperty AutoplayIntervalProperty = BindableProperty.Create(nameof(AutoplayInterval), typeof(int), typeof(CarouselViewControl), 0);
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(CarouselViewOrientation), typeof(CarouselViewControl), CarouselViewOrientation.Horizontal);
        public static readonly BindableProperty IndicatorsTintColorProperty = BindableProperty.Create(nameof(IndicatorsTintColor), typeof(Color), typeof(CarouselViewControl), Color.Default);
        public static readonly BindableProperty CurrentPageIndicatorTintColorProperty = BindableProperty.Create(nameof(CurrentPageIndicatorTintColor), typeof(Color), typeof(CarouselViewControl), Color.Default);
        public static readonly BindableProperty ShowIndicatorsProperty = BindableProperty.Create(nameof(ShowIndicators), typeof(bool), typeof(CarouselViewControl), false);
        public static readonly BindableProperty InterPageSpacingProperty = BindableProperty.Create(nameof(InterPageSpacing), typeof(int), typeof(CarouselViewControl), 0);
        // The position is two-way, so a slide the user moves to reaches the bound view model.
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselViewControl)bindable).PositionSelected?.Invoke(bindable, new PositionSelectedEventArgs()));
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), null);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), null);

        /// <summary>
        /// Raised each time Position changes, whoever changes it.
        /// </summary>
        public event EventHandler<PositionSelectedEventArgs> PositionSelected;

        public bool InfiniteScrolling { get => (bool)GetValue(InfiniteScrollingProperty); set => SetValue(InfiniteScrollingProperty, value); }
        public int AutoplayInterval { get => (int)GetValue(AutoplayIntervalProperty); set => SetValue(AutoplayIntervalProperty, value); }
        public CarouselViewOrientation Orientation { get => (CarouselViewOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public Color IndicatorsTintColor { get => (Color)GetValue(IndicatorsTintColorProperty); set => SetValue(IndicatorsTintColorProperty, value); }
        public Color CurrentPageIndicatorTintColor { get => (Color)GetValue(CurrentPageIndicatorTintColorProperty); set => SetValue(CurrentPageIndicatorTintColorProperty, value); }
        public bool ShowIndicators { get => (bool)GetValue(ShowIndicatorsProperty); set => SetValue(ShowIndicatorsProperty, value); }
        public int InterPageSpacing { get => (int)GetValue(InterPageSpacingProperty); set => SetValue(InterPageSpacingProperty, value); }
        public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    }

    public static class IEnumerableExtensions
    {
        /// <summary>
        /// The item at a position of any sequence, or null past its end.
        /// </summary>
        public static object GetItem(this IEnumerable source, int index)
        {
            int i = 0;
            foreach (var item in source)
            {
                if (i++ == index)
                    return item;
            }
            return null;
        }
    }
}
