/*
 * Builds the agenda page's view tree in code: a two-row grid with a banner carousel on top and a
 * white content area below, which holds a header bar and a scrolling list of nine agenda days.
 * Colors, font sizes, the title, carousel visibility and banner items are bindings resolved
 * against the page's BindingContext, so they take effect only once a context with those property
 * names is set. Day texts are looked up through Translate while the page is built and stored as
 * plain text, so a later language change does not refresh them. The carousel is registered in the
 * page's name scope under the name held in cgs_cvcBannerSuperior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.Helpers;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Plugin.Multilingual;
using System.Resources;
using OBVATO.CyvaLia.Mobile.Resources;
using Xamarin.Essentials;
using OBVATO.CyvaLia.Mobile.Model;

namespace OBVATO.CyvaLia.Mobile.View
{
    public partial class AgendaPage : ContentPage
    {
        /// <summary>
        /// Row heights of 25* and 75* split the page height 1:3 between banner and content. The
        /// page's existing name scope is reused if it has one; otherwise a new one is attached, so
        /// the carousel can then be found by name.
        /// </summary>
        private void InitializeComponent()
        {
            Title = " ";

            var rootGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75, GridUnitType.Star) });

            var bannerLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0)
            };
            Grid.SetRow(bannerLayout, 0);
            Grid.SetColumn(bannerLayout, 0);

            cvc_bannerSuperior = new CarouselViewControl
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName(cgs_cvcBannerSuperior, cvc_bannerSuperior);
            if (cvc_bannerSuperior.StyleId == null)
            {
                cvc_bannerSuperior.StyleId = cgs_cvcBannerSuperior;
            }

            cvc_bannerSuperior.SetValue(CarouselViewControl.InfiniteScrollingProperty, false);
            cvc_bannerSuperior.SetValue(CarouselViewControl.AutoplayIntervalProperty, 5);
            cvc_bannerSuperior.SetBinding(VisualElement.IsVisibleProperty, "CarouselVisible");
            cvc_bannerSuperior.SetValue(CarouselViewControl.OrientationProperty, CarouselViewOrientation.Horizontal);
            cvc_bannerSuperior.SetValue(CarouselViewControl.IndicatorsTintColorProperty, Color.White);
            cvc_bannerSuperior.SetValue(CarouselViewControl.CurrentPageIndicatorTintColorProperty, Color.Red);
            cvc_bannerSuperior.SetValue(CarouselViewControl.ShowIndicatorsProperty, true);
            cvc_bannerSuperior.SetValue(CarouselViewControl.InterPageSpacingProperty, 5);
            cvc_bannerSuperior.SetBinding(CarouselViewControl.PositionProperty, "BannerSuperiorPosition");
            cvc_bannerSuperior.SetBinding(CarouselViewControl.ItemsSourceProperty, "BannerSuperiorList");

            var bannerTemplate = new DataTemplate();
            var bannerTemplateLoader = new BannerItemTemplate
            {
                parentValues = new object[] { bannerTemplate, cvc_bannerSuperior, bannerLayout, rootGrid, this },
                root = this
            };
            ((IDataTemplate)bannerTemplate).LoadTemplate = bannerTemplateLoader.LoadDataTemplate;
            cvc_bannerSuperior.SetValue(CarouselViewControl.ItemTemplateProperty, bannerTemplate);

            bannerLayout.Children.Add(cvc_bannerSuperior);
            rootGrid.Children.Add(bannerLayout);

            var contentLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(contentLayout, 1);
            Grid.SetColumn(contentLayout, 0);

            contentLayout.Children.Add(CreateSeparator());

            var headerLayout = new StackLayout
            {
                Padding = new Thickness(8),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            headerLayout.SetBinding(VisualElement.BackgroundColorProperty, "MenuBodyBackgroundColor");

            var menuLayout = new StackLayout
            {
                Padding = new Thickness(8, 0, 8, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var menuImage = new Image
            {
                WidthRequest = 27,
                HeightRequest = 27,
                BackgroundColor = Color.Transparent,
                Source = "Menu.png"
            };
            var menuTap = new TapGestureRecognizer();
            menuTap.SetBinding(TapGestureRecognizer.CommandProperty, "MenuCommand");
            menuImage.GestureRecognizers.Add(menuTap);
            menuLayout.Children.Add(menuImage);
            headerLayout.Children.Add(menuLayout);

            var titleLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            var titleLabel = CreateHeaderLabel();
            titleLabel.SetBinding(Label.TextProperty, "Title");
            titleLayout.Children.Add(titleLabel);
            var yearLabel = CreateHeaderLabel();
            yearLabel.Text = "2022";
            titleLayout.Children.Add(yearLabel);
            headerLayout.Children.Add(titleLayout);

            var rightLayout = new StackLayout
            {
                Padding = new Thickness(8, 0, 8, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };
            headerLayout.Children.Add(rightLayout);
            contentLayout.Children.Add(headerLayout);

            contentLayout.Children.Add(CreateSeparator());

            var agendaScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            var agendaLayout = new StackLayout
            {
                Spacing = 15,
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var shadedColor = Color.FromHex(ConfigurationColor.AlternateGridRowColor);
            agendaLayout.Children.Add(CreateAgendaDay(1, 2, shadedColor));
            agendaLayout.Children.Add(CreateAgendaDay(2, 3, Color.White));
            agendaLayout.Children.Add(CreateAgendaDay(3, 2, shadedColor));
            agendaLayout.Children.Add(CreateAgendaDay(4, 2, Color.White));
            agendaLayout.Children.Add(CreateAgendaDay(5, 2, shadedColor));
            agendaLayout.Children.Add(CreateAgendaDay(6, 1, Color.White));
            agendaLayout.Children.Add(CreateAgendaDay(7, 3, shadedColor));
            agendaLayout.Children.Add(CreateAgendaDay(8, 3, Color.White));
            agendaLayout.Children.Add(CreateAgendaDay(9, 2, shadedColor));

            agendaScroll.Content = agendaLayout;
            contentLayout.Children.Add(agendaScroll);
            rootGrid.Children.Add(contentLayout);

            Content = rootGrid;
        }

        private static BoxView CreateSeparator()
        {
            // Each call returns a new BoxView because the page places two separators and a view
            // can have only one parent.
            var separator = new BoxView
            {
                HeightRequest = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            separator.SetBinding(BoxView.ColorProperty, "MenuSeparadorColor");
            return separator;
        }

        private static Label CreateHeaderLabel()
        {
            var label = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            // The title and the fixed year label both come from here, so both follow
            // TitleFontSize.
            label.SetBinding(Label.FontSizeProperty, "TitleFontSize");
            return label;
        }

        /// <summary>
        /// Reads keys "Agenda-Day{day}" and "Agenda-Day{day}-L1" through "-L{lineCount}"; day 7
        /// with lineCount 3 reads Agenda-Day7-L1 to -L3, so each count must match the lines present
        /// in the resources.
        /// </summary>
        private static StackLayout CreateAgendaDay(int day, int lineCount, Color backgroundColor)
        {
            var dayKey = $"Agenda-Day{day}";

            var dayTitleLabel = new Label
            {
                Text = Translate(dayKey),
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            dayTitleLabel.SetBinding(Label.FontSizeProperty, "SubTitleFontSize");
            dayTitleLabel.SetBinding(Label.TextColorProperty, "MenuBodyBackgroundColor");

            var dayTitleLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Vertical
            };
            dayTitleLayout.Children.Add(dayTitleLabel);

            var linesLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Vertical
            };
            // A lineCount of 0 leaves the lines layout empty, so only the day title shows.
            for (int line = 1; line <= lineCount; line++)
            {
                var lineLabel = new Label
                {
                    Text = Translate($"{dayKey}-L{line}"),
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontAttributes = FontAttributes.None,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black
                };
                lineLabel.SetBinding(Label.FontSizeProperty, "LabelFontSize");
                linesLayout.Children.Add(lineLabel);
            }

            var dayLayout = new StackLayout
            {
                Padding = new Thickness(10),
                Spacing = 12,
                BackgroundColor = backgroundColor,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            dayLayout.Children.Add(dayTitleLayout);
            dayLayout.Children.Add(linesLayout);
            return dayLayout;
        }

        private static string Translate(string key)
        {
            // Builds a TranslateExtension for the key and calls ProvideValue directly, outside
            // XAML and with no service provider, then casts the result to string.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
