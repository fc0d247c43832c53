/*
 * Builds a contact page in code: a logo in the navigation title, a five-row grid where each row
 * pairs an image button with a caption and an underlined link label, and an ad banner below unless
 * a stored flag hides it. In each row the button's Clicked event and a tap on the link label call
 * the same handler, which opens an external page through Launcher or composes a support email. The
 * whole layout is assembled in the constructor and assigned to Content once at the end. SetLabel
 * and SetLink give captions and links a matching style, and the remaining helpers build or restyle
 * input controls.
 */
using Plugin.InAppBilling;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackSanta
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUs : ContentPage
    {
        public ContactUs()
        {
            // The title view holds only the logo. SetTitleView replaces the default title text and
            // shows it only while the page is hosted in a NavigationPage.
            var titleView = new StackLayout();

            // FromStream takes a factory, so Utils.GetStream runs when the image source is loaded,
            // not here.
            Image titleImage = new Image
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.logo_text.png"))
            };

            titleImage.HeightRequest = 45;
            titleView.Children.Add(titleImage);
            NavigationPage.SetTitleView(this, titleView);

            // Transparent background and border leave only the embedded image visible, so the
            // button looks like an icon.
            Button facebookButton = new Button
            {
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.facebook.png")),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent
            };
            facebookButton.Clicked += OnFacebookButtonClicked;

            Button googlePlayButton = new Button
            {
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.google_play.png")),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent
            };
            googlePlayButton.Clicked += OnGooglePlayButtonClicked;

            Button twitterButton = new Button
            {
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.twitter.png")),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent
            };
            twitterButton.Clicked += OnTwitterButtonClicked;

            Button youtubeButton = new Button
            {
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.youtube.png")),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent
            };
            youtubeButton.Clicked += OnYoutubeButtonClicked;

            Button emailButton = new Button
            {
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.email.png")),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent
            };
            emailButton.Clicked += OnEmailButtonClicked;

            // The star widths split the grid's width 1:4, so a grid 500 units wide gives the icon
            // column 100 and the text column 400. The five equal star rows must match the row
            // indices 0 to 4 used in the Add calls below. Padding is left, top, right, bottom.
            Grid gridWrapper = new Grid
            {
                Padding = new Thickness(4, 7, 4, 4),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength (4, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                }
            };

            // A Label has no Clicked event, so a TapGestureRecognizer makes the link tappable. The
            // lambda forwards the label as sender, which none of the handlers read.
            var facebookLabel = SetLabel("Like us on");
            var facebookLinkLabel = SetLink("Facebook");
            var facebookTapGestureRecognizer = new TapGestureRecognizer();
            facebookTapGestureRecognizer.Tapped += (s, e) => { OnFacebookButtonClicked(s, e); };
            facebookLinkLabel.GestureRecognizers.Add(facebookTapGestureRecognizer);

            // A horizontal stack keeps the caption and its link on one line inside the text
            // column.
            StackLayout facebookStackLayout = new StackLayout
            {
                Children = { facebookLabel, facebookLinkLabel },
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };

            var googleplayLabel = SetLabel("Rate us on");
            var googleplayLinkLabel = SetLink("Google Play");
            var googleplayTapGestureRecognizer = new TapGestureRecognizer();
            googleplayTapGestureRecognizer.Tapped += (s, e) => { OnGooglePlayButtonClicked(s, e); };
            googleplayLinkLabel.GestureRecognizers.Add(googleplayTapGestureRecognizer);

            StackLayout googleplayStackLayout = new StackLayout
            {
                Children = { googleplayLabel, googleplayLinkLabel },
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };

            var twitterLabel = SetLabel("Follow us on");
            var twitterLinkLabel = SetLink("Twitter");
            var twitterTapGestureRecognizer = new TapGestureRecognizer();
            twitterTapGestureRecognizer.Tapped += (s, e) => { OnTwitterButtonClicked(s, e); };
            twitterLinkLabel.GestureRecognizers.Add(twitterTapGestureRecognizer);

            StackLayout twitterStackLayout = new StackLayout
            {
                Children = { twitterLabel, twitterLinkLabel },
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };

            var youtubeLabel = SetLabel("Watch us on");
            var youtubeLinkLabel = SetLink("Youtube");
            var youtubeTapGestureRecognizer = new TapGestureRecognizer();
            youtubeTapGestureRecognizer.Tapped += (s, e) => { OnYoutubeButtonClicked(s, e); };
            youtubeLinkLabel.GestureRecognizers.Add(youtubeTapGestureRecognizer);

            StackLayout youtubeStackLayout = new StackLayout
            {
                Children = { youtubeLabel, youtubeLinkLabel },
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };

            var emailLabel = SetLabel("Email us at");
            var emailLinkLabel = SetLink("Support@Contact.example");
            var emailTapGestureRecognizer = new TapGestureRecognizer();
            emailTapGestureRecognizer.Tapped += (s, e) => { OnEmailButtonClicked(s, e); };
            emailLinkLabel.GestureRecognizers.Add(emailTapGestureRecognizer);

            // Only this row sets Spacing explicitly. The other rows keep the StackLayout default
            // gap between caption and link.
            StackLayout emailStackLayout = new StackLayout
            {
                Children = { emailLabel, emailLinkLabel },
                Spacing = 5,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };

            // first row
            gridWrapper.Children.Add(facebookButton, 0, 0);
            // Children.Add takes the column first and the row second, so (1, 0) is the text column
            // of the first row.
            gridWrapper.Children.Add(facebookStackLayout, 1, 0);

            // second row
            gridWrapper.Children.Add(googlePlayButton, 0, 1);
            gridWrapper.Children.Add(googleplayStackLayout, 1, 1);

            // third row
            gridWrapper.Children.Add(twitterButton, 0, 2);
            gridWrapper.Children.Add(twitterStackLayout, 1, 2);

            // fourth row
            gridWrapper.Children.Add(youtubeButton, 0, 3);
            gridWrapper.Children.Add(youtubeStackLayout, 1, 3);

            // fifth row
            gridWrapper.Children.Add(emailButton, 0, 4);
            gridWrapper.Children.Add(emailStackLayout, 1, 4);


            // A vertical stack places the grid first and the optional ad under it. The ad's
            // EndAndExpand pushes it to the bottom of the remaining space.
            StackLayout topStack = new StackLayout
            {
                Children = { gridWrapper },
                Orientation = StackOrientation.Vertical
            };

            // The flag is read once, during construction, so a change to it shows only on a page
            // created afterwards. When the flag is false, a 100-unit-high banner is added.
            var hideAds = Utils.GetApplicationPropertyBoolValue("santa_tracker_remove_ads");

            if (!hideAds)
            {
                AdMobView myAdMobView = new AdMobView
                {
                    AdUnitId = Utils.GetAdUnitID(),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 100,
                    Margin = new Thickness(0, 0, 0, 0)
                };

                topStack.Children.Add(myAdMobView);
            }

            // Content is set only after every child, including the ad, has been added, so the page
            // is shown with its final layout.
            Content = topStack;
        }

        /// <summary>
        /// Builds the black caption that precedes a link. The size and top margin of 10 match
        /// SetLink, so both labels in a row line up.
        /// </summary>
        private Label SetLabel(string labelText)
        {
            Label itemLabel = new Label
            {
                Text = labelText,
                TextColor = Color.Black,
                FontSize = 17,
                Margin = new Thickness(0, 10, 0, 0),
                
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            return itemLabel;
        }

        /// <summary>
        /// Underline and blue text mark the label as tappable. No gesture is attached here, so each
        /// caller adds its own TapGestureRecognizer.
        /// </summary>
        private Label SetLink(string linkText)
        {
            Label itemLabel = new Label
            {
                Text = linkText,
                TextDecorations = TextDecorations.Underline,
                TextColor = Color.Blue,
                FontSize = 17,
                Margin = new Thickness(0, 10, 0, 0),
                
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            return itemLabel;
        }

        private void OnFacebookButtonClicked(object sender, EventArgs e)
        {
            // The task from OpenAsync is not awaited, so the handler returns right away and the
            // platform opens the page on its own.
            Launcher.OpenAsync(new Uri("https://www.facebook.com/exampleapp"));
        }

        private void OnTwitterButtonClicked(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri("https://www.twitter.com/exampleapp"));
        }

        private void OnYoutubeButtonClicked(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID?disable_polymer=true"));
        }

        /// <summary>
        /// This handler also serves the link label of the second row, so both the icon and the text
        /// open the same store page.
        /// </summary>
        private void OnGooglePlayButtonClicked(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=com.example.app"));
        }

        /// <summary>
        /// Composes an HTML-format message with only a subject and one recipient. The body is left
        /// empty for the user to fill in the mail app.
        /// </summary>
        private void OnEmailButtonClicked(object sender, EventArgs e)
        {
            // Any exception thrown while building the message or starting ComposeAsync is
            // discarded, so a failed tap changes nothing on screen.
            try
            {
                var toSupport = new List<string>();
                toSupport.Add("support@contact.example");

                var message = new EmailMessage
                {
                    Subject = "Contact Us",
                    BodyFormat = EmailBodyFormat.Html,
                    To = toSupport
                };

                // The returned task is not awaited, so the handler returns before the compose
                // screen appears.
                Email.ComposeAsync(message);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Restyles the label as an error only when its text has visible characters. Null, empty or
        /// whitespace text leaves the style unchanged. The style is never reverted if the text is
        /// later cleared, and a null label would throw.
        /// </summary>
        private void SetErrorLabel(Label errorLabel)
        {
            if (!string.IsNullOrWhiteSpace(errorLabel.Text))
            {
                errorLabel.FontSize = 19;
                errorLabel.FontAttributes = FontAttributes.Bold;
                errorLabel.TextColor = Color.HotPink;
            }
        }

        /// <summary>
        /// Returns an Entry with all default settings.
        /// </summary>
        private Entry SetEntry()
        {
            Entry itemEntry = new Entry();
            return itemEntry;
        }

        /// <summary>
        /// TextChanges makes the editor grow in height as lines are typed, instead of keeping a
        /// fixed height.
        /// </summary>
        private Editor SetEditor()
        {
            var itemEditor = new Editor
            {
                AutoSize = EditorAutoSizeOption.TextChanges
            };

            return itemEditor;
        }
    }
}
