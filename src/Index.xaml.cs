/*
 * Builds the app's home screen each time it appears. It first checks the in-app billing store for
 * the remove-ads product, records the result in the "santa_tracker_remove_ads" application
 * property and saves it. Then it stops audio and builds a title, a map with Santa drawn over it,
 * and eight navigation buttons in three rows. An ad banner is added only when that property does
 * not read as true. The No Ads handler restores or buys the product, then calls OnAppearing again
 * so the page is rebuilt from the updated property. Each billing block connects first and
 * disconnects in its finally block.
 */
using FFImageLoading.Forms;
using Plugin.InAppBilling;
using Plugin.SimpleAudioPlayer;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackSanta
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Index : ContentPage
    {
        /// <summary>
        /// The constructor leaves the page empty. Every visual element is created in OnAppearing,
        /// so the whole tree is rebuilt each time the page appears, including when a pushed page is
        /// popped and this one shows again.
        /// </summary>
        public Index()
        {
            
        }

        /// <summary>
        /// The billing sync is awaited before any layout code runs, so the button label and the ad
        /// decision use the store's current answer. The page shows its new content only after that
        /// round trip ends.
        /// </summary>
        protected override async void OnAppearing()
        {
            #region connect billing
            // The label stays "No Ads" unless an owned remove-ads purchase is found, which changes
            // it to "Restore". A failed connection or an exception also leaves it at "No Ads".
            var _noAdsText = "No Ads";
            // Any exception thrown by connect, query or alert is caught with no message. The
            // stored flag then keeps whatever value it had before, and the page still builds
            // below.
            try
            {
                // When this call reports false, no query is made and the flag is not touched. The
                // finally block still saves properties and disconnects.
                var _connected = await CrossInAppBilling.Current.ConnectAsync();
                if (_connected)
                {
                    var _purchased = false;
                    // Only the in-app purchase item type is queried, so purchases of other item
                    // types are not seen here.
                    var _purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase);
                    foreach (var p in _purchases)
                    {
                        // The product is matched by exact id. The first match sets the flag and
                        // ends the loop, so a duplicate entry changes nothing.
                        if (p.ProductId == "santa_tracker_remove_ads")
                        {
                            Utils.SetApplicationProperty("santa_tracker_remove_ads", "Y");
                            _purchased = true;
                            _noAdsText = "Restore";
                            break;
                        }
                    }

                    // Writing "N" when the store lists no match overwrites an earlier "Y". This
                    // happens only after a successful connection.
                    if (!_purchased)
                    {
                        Utils.SetApplicationProperty("santa_tracker_remove_ads", "N");
                    }
                }
                else
                {
                    // This alert is awaited, so the layout is not built until the user dismisses
                    // it.
                    await DisplayAlert("Alert", "Can't connect to billing.", "OK");
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                await Xamarin.Forms.Application.Current.SavePropertiesAsync(); // save every time app returns previous page 
                // Disconnecting here means each billing block opens and closes its own connection.
                // No connection is held between appearances.
                await CrossInAppBilling.Current.DisconnectAsync();
            }
            #endregion

            // Any audio that is playing is stopped each time this page appears, for example on
            // return from another page.
            var player = CrossSimpleAudioPlayer.Current;
            player.Stop();
            // The default "Y" is written only when the key is absent from
            // Application.Current.Properties, so an existing music setting is kept.
            if (!Xamarin.Forms.Application.Current.Properties.ContainsKey("music_playing"))
                Utils.SetApplicationProperty("music_playing", "Y");

            // The navigation bar is hidden on this page only. Pages pushed from here keep their
            // own setting.
            NavigationPage.SetHasNavigationBar(this, false);
            // ImageSource.FromStream takes a factory, so Utils.GetStream is called when the image
            // loads, not while this object is created.
            var _titleImage = new Xamarin.Forms.Image
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.home_title_logo.png")),
                Margin = new Thickness(0, 0, 0, 0)
            };

            // map
            var _santaImage = new CachedImage()
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.home_santa.png")),
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            // Both the map and Santa are CachedImage controls. The map fills and expands, while
            // Santa is centred and aspect-fitted.
            var _mapImage = new CachedImage()
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.google_map_dc.png")),
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Height is fixed at 100, and the bottom padding of 27 leaves space between the
            // picture and the first button row.
            var _santaMapLayout = new RelativeLayout
            {
                HeightRequest = 100,
                Padding = new Thickness(0, 0, 0, 27)
            };

            // Both children get origin (0,0) and the parent's full width and height, so they cover
            // the same area. Santa is added second, so it is drawn above the map.
            _santaMapLayout.Children.Add(
                _mapImage,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => parent.Width),
                Constraint.RelativeToParent((parent) => parent.Height)
            );
            // If Santa is added before the map, the map hides it, because later children are drawn
            // above earlier ones.
            _santaMapLayout.Children.Add(
                _santaImage,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => parent.Width),
                Constraint.RelativeToParent((parent) => parent.Height)
            );
            // map end

            // buttons
            var _noAdsButton = new Button
            {
                Text = _noAdsText,
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.no_ads.png")),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.DodgerBlue,
                TextColor = Color.White
            };
            // The buttons share font size, padding, radius and text colour. Only text, icon,
            // background colour and handler differ.
            _noAdsButton.Clicked += NoAdsButton_Clicked;

            // This button's handler changes its text while loading, so its label is set again in
            // TrackerButton_Clicked.
            var _trackerButton = new Button
            {
                Text = "Tracker",
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.tracker.png")),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.DarkRed,
                TextColor = Color.White
            };
            _trackerButton.Clicked += TrackerButton_Clicked;

            var _FAQButton = new Button
            {
                Text = "FAQ",
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.faqs.png")),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.Goldenrod,
                TextColor = Color.White,
            };
            _FAQButton.Clicked += FAQButton_Clicked;

            var _countDownButton = new Button
            {
                Text = "Countdown",
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.countdown.png")),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.DarkGreen,
                TextColor = Color.White,
            };
            _countDownButton.Clicked += CountDownButton_Clicked;

            var _contactUsButton = new Button
            {
                Text = "Contact US",
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.contact_us.png")),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.IndianRed,
                TextColor = Color.White,
            };
            _contactUsButton.Clicked += ContactUsButton_Clicked;

            var _blogButton = new Button
            {
                Text = "Blog",
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.blog.png")),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                CornerRadius = 10,
                Padding = new Thickness(1, 4, 5, 4),
                BackgroundColor = Color.SteelBlue,
                TextColor = Color.White,
            };
            _blogButton.Clicked += BlogButton_Clicked;

            var _aboutUsButton = new Button
            {
                Text = "About US",
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.about_us.png")),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.Chocolate,
                TextColor = Color.White,
            };
            _aboutUsButton.Clicked += AboutUsButton_Clicked;

            var _activitiesButton = new Button
            {
                Text = "Activities",
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.activities.png")),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.SaddleBrown,
                TextColor = Color.White,
            };
            // The rows below hold three, three and two buttons, each row centred horizontally.
            _activitiesButton.Clicked += ActivitiesButton_Clicked;
            // buttons end

            #region layout
            var _buttonsRow1 = new StackLayout
            {
                Children = {
                    _trackerButton,
                    _countDownButton,
                    _noAdsButton
                },
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };

            var _buttonsRow2 = new StackLayout
            {
                Children = {
                    _activitiesButton,
                    _blogButton,
                    _FAQButton,
                },
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };

            var _buttonsRow3 = new StackLayout
            {
                Children = {
                    _aboutUsButton,
                    _contactUsButton,
                },
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };

            // Children are stacked top to bottom in this order: title, picture, then button rows
            // one to three.
            var _layoutAll = new StackLayout
            {
                Children = { _titleImage, _santaMapLayout, _buttonsRow1, _buttonsRow2, _buttonsRow3 },
                Margin = new Thickness(5, 10, 5, 0),
                Orientation = StackOrientation.Vertical
            };

            // This reads the flag written by the billing sync above. When the sync failed, it
            // reads whatever value was stored earlier.
            if (!Utils.GetApplicationPropertyBoolValue("santa_tracker_remove_ads"))
            {
                // The ad unit id comes from Utils.GetAdUnitID each time the page is built.
                AdMobView _adMobView = new AdMobView
                {
                    AdUnitId = Utils.GetAdUnitID(),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 100,
                    Margin = new Thickness(0, 0, 0, 0)
                };
                // The banner is appended after the third button row, so it sits at the bottom of
                // the stack.
                _layoutAll.Children.Add(_adMobView);
            }

            // The whole content is replaced on every call, so controls and handlers from the
            // previous appearance are dropped.
            Content = _layoutAll;
            #endregion
        }

        /// <summary>
        /// A purchase the store already lists is treated as a restore. Only when none is listed is
        /// a new purchase started.
        /// </summary>
        private async void NoAdsButton_Clicked(object sender, EventArgs e)
        {
            #region restore/purchase 
            try
            {
                var _connected = await CrossInAppBilling.Current.ConnectAsync();
                if (_connected)
                {
                    var _purchased = false;
                    var _purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase);
                    foreach (var p in _purchases)
                    {
                        if (p.ProductId == "santa_tracker_remove_ads")
                        {
                            // The alert is awaited before the flag is set, so "Y" is written after
                            // the user dismisses it.
                            await DisplayAlert("Alert", "Remove In-app Advertisements has been restored. ", "OK");
                            Utils.SetApplicationProperty("santa_tracker_remove_ads", "Y");
                            _purchased = true;
                            break;
                        }
                    }

                    if (!_purchased)
                    {
                        // "N" is written before the purchase attempt. A null result or an
                        // exception then leaves the flag at "N", and the finally block saves it.
                        Utils.SetApplicationProperty("santa_tracker_remove_ads", "N");
                        // A null result is handled as a purchase that did not go through.
                        // Exceptions from this call go to the catch block, which shows their
                        // message.
                        var _purchase = await CrossInAppBilling.Current.PurchaseAsync("santa_tracker_remove_ads", ItemType.InAppPurchase, "apppayload");
                        if (_purchase == null)
                        {
                            await DisplayAlert("Alert", "The purchase did not go through.  Please try again.", "OK");
                        }
                        else
                        {
                            // "Y" must be set before the rebuild so that OnAppearing can see it,
                            // although OnAppearing re-queries the store and rewrites the flag
                            // itself.
                            Utils.SetApplicationProperty("santa_tracker_remove_ads", "Y");

                            // OnAppearing is async void, so this call returns at its first await.
                            // The rebuild finishes later, while this handler continues to its
                            // finally block.
                            this.OnAppearing(); // redraw
                        }
                    }
                }
                else
                {
                    await DisplayAlert("Alert", "Can't connect to billing.", "OK");
                }
            }
            catch (Exception ex)
            {
                // The exception text is shown with a retry hint. The flag keeps the last value
                // written in the try block.
                await DisplayAlert("Alert", $"{ex.Message}  Please try again.", "OK");
            }
            finally
            {
                // Saving runs after every outcome, so the "Y" or "N" written above is persisted
                // even when an alert or exception ended the flow.
                await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                await CrossInAppBilling.Current.DisconnectAsync();
            }
            #endregion
        }

        /// <summary>
        /// Each tap creates a new page instance and pushes it. Popping back raises OnAppearing,
        /// which rebuilds this page.
        /// </summary>
        private async void AboutUsButton_Clicked(object sender, EventArgs e)
        {
            var _targetPage = new AboutUs();
            await Navigation.PushAsync(_targetPage);
        }

        /// <summary>
        /// Like the other navigation handlers, this one builds a fresh page on every tap, so no
        /// state carries over between visits.
        /// </summary>
        private async void ActivitiesButton_Clicked(object sender, EventArgs e)
        {
            var _targetPage = new Activities();
            await Navigation.PushAsync(_targetPage);
        }

        /// <summary>
        /// The Blog page is created new per tap and pushed onto this page's navigation stack.
        /// </summary>
        private async void BlogButton_Clicked(object sender, EventArgs e)
        {
            var _targetPage = new Blog();
            await Navigation.PushAsync(_targetPage);
        }


        /// <summary>
        /// ContactUs is created and pushed the same way as the other pages.
        /// </summary>
        private async void ContactUsButton_Clicked(object sender, EventArgs e)
        {
            var _targetPage = new ContactUs();
            await Navigation.PushAsync(_targetPage);
        }

        /// <summary>
        /// A new CountDown page is pushed on each tap.
        /// </summary>
        private async void CountDownButton_Clicked(object sender, EventArgs e)
        {
            var _targetPage = new CountDown();
            await Navigation.PushAsync(_targetPage);
        }

        /// <summary>
        /// A new FAQs page is pushed on each tap.
        /// </summary>
        private async void FAQButton_Clicked(object sender, EventArgs e)
        {
            var _targetPage = new FAQs();
            await Navigation.PushAsync(_targetPage);
        }

        /// <summary>
        /// The sender is cast to Button, which holds because only the Tracker button is wired to
        /// this handler. "Loading...." stays visible while Tracker is constructed and pushed.
        /// </summary>
        private async void TrackerButton_Clicked(object sender, EventArgs e)
        {
            (sender as Button).Text = "Loading....";
            var _targetPage = new Tracker();
            // The label is set back to "Tracker" only after the push completes.
            await Navigation.PushAsync(_targetPage);
            (sender as Button).Text = "Tracker";
        }
    }
}
