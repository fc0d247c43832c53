/*
 * Builds the About page entirely in its constructor. It puts a logo in the navigation bar's title
 * area and stacks three fixed paragraphs vertically. Unless the remove-ads application flag is
 * set, it also appends a banner ad to the bottom of that same stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackSanta {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUs : ContentPage {
		public AboutUs () {
            StackLayout image_layout = new StackLayout();
			Image image = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.logo_text.png")), HeightRequest=45 };
			image_layout.Children.Add(image);
			// The title view only appears when this page is hosted in a NavigationPage; the logo
			// stream is opened through the factory passed to FromStream, not here.
			NavigationPage.SetTitleView(this, image_layout);

			Label label1 = SetLabel("NorthPoleLive.example has built a sophisticated JaltaRix application that allows users to follow Santa as he travels around the world on Christmas Eve. The JaltaRix uses state of the art technology that can tell you Santa’s precise location.");
			Label label2 = SetLabel("Our JaltaRix is available across different platforms, allowing users to track Santa on the web and smartphone.");
			Label label3 = SetLabel("We are very passionate about what we do and believe it makes for a great user experience.");

			StackLayout label_layout = new StackLayout {
				Children = {
					label1,
					label2,
					label3,
				},
				Orientation = StackOrientation.Vertical
			};

			// The ad is added only when the flag lookup returns false; otherwise the page ends
			// after the third paragraph.
			if(!Utils.GetApplicationPropertyBoolValue("santa_tracker_remove_ads")) {
                //Set an AdMob banner ad at the end of this form
                AdMobView ad = new AdMobView {
                    AdUnitId = Utils.GetAdUnitID(),
                    HeightRequest = 100,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0,0,0,0)
                };
                label_layout.Children.Add(ad);
            }

            this.Content = label_layout;
		}

		/// <summary>
		/// Every call returns a new label; spacing between paragraphs comes from the top margin of
		/// 10, since the bottom margin is 0.
		/// </summary>
		Label SetLabel(string text) {
			Label label = new Label {
				Text = text,
				FontSize = 19,
				Margin = new Thickness(10, 10, 10, 0)
			};
			return label;
		}
	}
}
