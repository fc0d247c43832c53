/*
 * Builds a scrollable Activities page in code. It shows a logo title view, a heading with intro
 * text, and then five sections. Each section is an icon-and-title row, a link label and a
 * description. Each link label gets its own tap recognizer that opens, through the
 * Xamarin.Essentials Launcher, the same address the label displays. The address is written twice,
 * once as shown text and once as the opened Uri. Sections are created in one order but shown in
 * the order of the final stack's children. The three Set* helpers only produce styled labels and
 * keep no state.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackSanta {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Activities : ContentPage {
        public Activities () {
            StackLayout image_layout = new StackLayout();
			Image image = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.logo_text.png")), HeightRequest=45 };
			image_layout.Children.Add(image);
			// The title view only shows when the page sits inside a NavigationPage; as on the
			// About page, the logo is read lazily through the FromStream factory.
			NavigationPage.SetTitleView(this, image_layout);
			
            // Images
            Image img_head = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.activities.png")) };
            Label lbl_head = SetTitle("Activities");

            // Icon on the left, title on the right; the title's StartAndExpand and Center options
            // from SetTitle let it fill the rest of the row and line up vertically with the icon.
            StackLayout image_head_layout = new StackLayout {
                Children = {
                    img_head,
                    lbl_head
                },
                Orientation = StackOrientation.Horizontal
            };

            Label lbl_description_head = SetDescription("Looking for fun, creative family Christmas activities? Here are some of the activities you can enjoy with NorthPoleLive.example.");

            Image img_santa_email = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.santa_email.png")) };
            Label lbl_santa_email = SetTitle("Santa Email");

            StackLayout image_santa_email_layout = new StackLayout {
                Children = {
                    img_santa_email,
                    lbl_santa_email
                },
                Orientation = StackOrientation.Horizontal
            };

            // The label text is only what the user sees. The tap works because of the recognizer
            // below, which opens its own copy of the address. Editing one string without the other
            // makes the shown link and the opened page differ.
            Label lbl_santa_email_link = SetLink("https://northpolelive.example/santa-email/");
            TapGestureRecognizer tapSantaEmail = new TapGestureRecognizer();
            tapSantaEmail.Tapped += (s, e) => {
                // OpenAsync passes the Uri to the platform to open outside the app.
                Launcher.OpenAsync(new Uri("https://northpolelive.example/santa-email/"));
            };
            // Without this line the label would be styled like a link but do nothing when tapped.
            lbl_santa_email_link.GestureRecognizers.Add(tapSantaEmail);     

            Label lbl_santa_email_desc = SetDescription("You can get FREE personalized email messages from Santa Claus during Christmas! Just fill out a simple form that is completely private.");

            Image img_shop = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.shop.png")) };
            Label lbl_shop = SetTitle("Shop");

            StackLayout image_shop_layout = new StackLayout {
                Children = {
                    img_shop,
                    lbl_shop
                },
                Orientation = StackOrientation.Horizontal
            };

            Label lbl_shop_link = SetLink("https://northpolelive.example/shop/");
            TapGestureRecognizer tapShop = new TapGestureRecognizer();
            tapShop.Tapped += (s, e) => {
                Launcher.OpenAsync(new Uri("https://northpolelive.example/shop/"));
            };
            lbl_shop_link.GestureRecognizers.Add(tapShop); 

            Label lbl_shop_desc = SetDescription("Your officially licensed source for JaltaRix t-shirts and apparel. Browse NorthPoleLive.example’s merchandise. Shop now. Affordable apparel.");

            Image img_games = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.games.png")) };
            Label lbl_games = SetTitle("Games");

            StackLayout image_games_layout = new StackLayout {
                Children = {
                    img_games,
                    lbl_games
                },
                Orientation = StackOrientation.Horizontal
            };

            // Same pattern as the email and shop links: each section gets its own recognizer
            // instance bound to its own address.
            Label lbl_games_link = SetLink("https://northpolelive.example/santa-games/");
            TapGestureRecognizer tapSantaGames = new TapGestureRecognizer();
            tapSantaGames.Tapped += (s, e) => {
                Launcher.OpenAsync(new Uri("https://northpolelive.example/santa-games/"));
            };
            lbl_games_link.GestureRecognizers.Add(tapSantaGames); 

            Label lbl_games_desc = SetDescription("Play our fun NorthPoleLive.example games! Play on your computer, smartphone, or tablet.");

            Image img_elf_name = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.elf.png")) };
            Label lbl_elf_name = SetTitle("What is your elf name?");

            StackLayout image_elf_name_layout = new StackLayout {
                Children = {
                    img_elf_name,
                    lbl_elf_name
                },
                Orientation = StackOrientation.Horizontal
            };

            Label lbl_elf_name_link = SetLink("https://northpolelive.example/what-is-your-elf-name/");
            TapGestureRecognizer tapElfName = new TapGestureRecognizer();
            tapElfName.Tapped += (s, e) => {
                Launcher.OpenAsync(new Uri("https://northpolelive.example/what-is-your-elf-name/"));
            };
            lbl_elf_name_link.GestureRecognizers.Add(tapElfName); 

            Label lbl_elf_name_desc = SetDescription("Have you always wanted your very own elf name? Find your elf name in two short and easy steps.");

            Image img_faq = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.faqs.png")) };
            Label lbl_faq = SetTitle("More Santa FAQs");

            StackLayout image_faq_layout = new StackLayout {
                Children = {
                    img_faq,
                    lbl_faq
                },
                Orientation = StackOrientation.Horizontal
            };

            Label lbl_faq_link = SetLink("https://northpolelive.example/faqs/");
            TapGestureRecognizer tapFAQ = new TapGestureRecognizer();
            tapFAQ.Tapped += (s, e) => {
                Launcher.OpenAsync(new Uri("https://northpolelive.example/faqs/"));
            };
            lbl_faq_link.GestureRecognizers.Add(tapFAQ); 

            Label lbl_faq_desc = SetDescription("Here are answers to some of the most frequently asked questions about Santa Claus, reindeer, elves, Christmas and more.");

            // This list, not the creation order above, decides what the user sees. For example,
            // the games section appears right after the intro even though it is built after email
            // and shop. There are 2 heading children plus 3 per section for 5 sections, 17 in all.
            StackLayout text_layout = new StackLayout {
                Children = {
                    image_head_layout,
                    lbl_description_head,
                    image_games_layout,
                    lbl_games_link,
                    lbl_games_desc,
                    image_santa_email_layout,
                    lbl_santa_email_link,
                    lbl_santa_email_desc,
                    image_shop_layout,
                    lbl_shop_link,
                    lbl_shop_desc,
                    image_elf_name_layout,
                    lbl_elf_name_link,
                    lbl_elf_name_desc,
                    image_faq_layout,
                    lbl_faq_link,
                    lbl_faq_desc,
                },
                Margin = new Thickness(10, 10, 10, 10),
                Orientation = StackOrientation.Vertical
            };

            // The ScrollView lets the 17-child stack scroll when it is taller than the screen.
            // Assigning the page content before filling the scroll view still shows the stack once
            // it is set.
            ScrollView layout = new ScrollView();
            Content = layout;
			layout.Content = text_layout;
        }

        /// <summary>
        /// This only styles text to look like a hyperlink (blue, underlined). Tapping does nothing
        /// unless the caller attaches a recognizer, as each section above does.
        /// </summary>
        Label SetLink(string linkText) {
            Label lbl_link = new Label {
                Text = linkText,
                TextDecorations = TextDecorations.Underline,
                TextColor = Color.Blue,
                FontSize = 17,
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            return lbl_link;
        }

        /// <summary>
        /// The bold 17-point title with vertical centering is meant to sit beside an icon in a
        /// horizontal row; the zero padding and margin keep it tight against that icon.
        /// </summary>
        Label SetTitle(string titleText) {
            Label lbl_title = new Label {
                Text = titleText,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                FontSize = 17,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            return lbl_title;
        }

        /// <summary>
        /// The 10-unit bottom padding is what separates each description from the next section's
        /// title row. Apart from the outer stack margin, it is the only gap between sections.
        /// </summary>
        Label SetDescription(string descriptionText) {
            Label lbl_description = new Label {
                Text = descriptionText,
                TextColor = Color.Black,
                FontSize = 15,
                Padding = new Thickness(0, 0, 0, 10),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            return lbl_description;
        }

    }
}
