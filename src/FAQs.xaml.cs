/*
 * Builds a collapsible FAQ page entirely in code: a logo in the navigation title bar, sixteen
 * question and answer label pairs, and a closing link label, stacked vertically inside a scroll
 * view. SetQuestion styles each question as an underlined blue link, and SetAnswer creates each
 * answer already hidden. SetTap returns a tap recognizer bound to one answer label, so tapping a
 * question shows or hides the answer directly beneath it. The first and third answers take their
 * year values from Utils.Christmas(). The final label opens an external FAQ page through
 * Xamarin.Essentials Launcher instead of toggling an answer.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;

namespace TrackSanta
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FAQs : ContentPage
    {
        /// <summary>
        /// All layout is built here, so every label must be created before the container that lists
        /// them is initialized further down.
        /// </summary>
        public FAQs()
        {
            StackLayout stackLayout = new StackLayout();
            // FromStream takes a factory rather than an open stream, so opening the embedded
            // resource through Utils.GetStream is deferred until the image actually loads.
            Image logo = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.logo_text.png")), HeightRequest = 45 };
            stackLayout.Children.Add(logo);
            // The logo replaces the text title in the navigation bar, which only appears when this
            // page is hosted inside a NavigationPage.
            NavigationPage.SetTitleView(this, stackLayout);

            // Only Year and DayOfWeek are read from Utils.Christmas(); "December 25" is fixed
            // text, and the method is called again for each value. For example, a returned date
            // with Year Y falling on a Thursday gives "Christmas Y is Thursday, December 25, Y."
            Label q_1 = SetQuestion($"When is Christmas {Utils.Christmas().Year}?");
            Label a_1 = SetAnswer($"Christmas {Utils.Christmas().Year} is {Utils.Christmas().DayOfWeek.ToString()}, December 25, {Utils.Christmas().Year}.");
            // Every pair follows the same three steps: build the question, build the hidden
            // answer, then attach a recognizer bound to that answer. Each question gets its own
            // recognizer, so a tap affects only its own answer.
            TapGestureRecognizer t_1 = SetTap(a_1);
            q_1.GestureRecognizers.Add(t_1);


            Label q_2 = SetQuestion("Does Santa wear glasses?");
            Label a_2 = SetAnswer("Santa Claus does occasionally wear glasses, but he doesn’t need to wear them all the time. The glasses help Santa to see things close up by magnifying the object or text. By wearing glasses, Santa doesn’t have to strain his eyes.");
            TapGestureRecognizer t_2 = SetTap(a_2);
            q_2.GestureRecognizers.Add(t_2);

            Label q_3 = SetQuestion("How many elves does Santa have?");
            // The first sentence names the year before the one returned by Utils.Christmas(); if
            // Year is Y, it shows Y - 1, and the next sentence shows Y.
            Label a_3 = SetAnswer($"The number of elves that work for Santa continues to go up each year.  In {Utils.Christmas().Year - 1}, the number of elves jumped to over 90,000." +
                $"The number is expected to reach nearly 100,000 by Christmas {Utils.Christmas().Year}.");
            TapGestureRecognizer t_3 = SetTap(a_3);
            q_3.GestureRecognizers.Add(t_3);

            Label q_4 = SetQuestion("How much does Santa weigh?");
            Label a_4 = SetAnswer("Santa is a bit big around the waist, but he needs to put on extra weight each year because he burns a lot of calories and pounds during Christmas week."+
                "Santa is believed to weigh between 250 to 350 pounds, give or take.");
            TapGestureRecognizer t_4 = SetTap(a_4);
            q_4.GestureRecognizers.Add(t_4);

            Label q_5 = SetQuestion("How big is Santa's sleigh?");
            Label a_5 = SetAnswer("Santa's sleigh has many engineering secrets that have not been shared with the public, including its actual size. However, thanks to photos and videos, the PolarSkyWatch.example team can make some good size estimates. The actual sleigh itself is estimated to be anywhere from 25 feet to 35 feet long, minus the reindeer. If you add in the reindeer, then the sleigh and reindeer together are about 60 feet to 70 feet long. The maximum load that Santa's Sleigh can carry is unknown but given how many gifts are delivered on Christmas Eve it is in the thousands, at a minimum.");
            TapGestureRecognizer t_5 = SetTap(a_5);
            q_5.GestureRecognizers.Add(t_5);

            Label q_6 = SetQuestion("What time will Santa get to my house?");
            Label a_6 = SetAnswer("It's the age-old question every kid wonders - what time will Santa get to my house? Well, based on everything we know and all the data we have at PolarSkyWatch.example, Santa typically arrives anywhere between 9:00 p.m local time and midnight on Christmas Eve. However, if you're awake waiting up to catch a glimpse of Santa, he'll just go to another house first until you fall back asleep.");
            TapGestureRecognizer t_6 = SetTap(a_6);
            q_6.GestureRecognizers.Add(t_6);

            Label q_7 = SetQuestion("Does Santa have a middle name?");
            Label a_7 = SetAnswer("A lot of people around the world have middle names, and Santa has been called a lot of different names like \"Kris Kringle\". Even though more than 50 percent of people in the world have a middle name, according to name experts, Santa Claus does not have a middle name.");
            TapGestureRecognizer t_7 = SetTap(a_7);
            q_7.GestureRecognizers.Add(t_7);

            Label q_8 = SetQuestion("Does Santa bring presents to adults?");
            Label a_8 = SetAnswer("Kids of all ages can receive a gift from Santa. Not only do children get gifts from Santa, but grown-ups can, too, as long as they're not on Santa's naughty list.");
            TapGestureRecognizer t_8 = SetTap(a_8);
            q_8.GestureRecognizers.Add(t_8);

            Label q_9 = SetQuestion("How old is Santa?");
            Label a_9 = SetAnswer("Just how old is Santa Claus? Santa's birthday is known to be somewhere around 280 AD, making him at least 1,700 years old.");
            TapGestureRecognizer t_9 = SetTap(a_9);
            q_9.GestureRecognizers.Add(t_9);

            Label q_10= SetQuestion("What are the names of the reindeer?");
            Label a_10 = SetAnswer("The names of Santa's reindeer are Dasher, Dancer, Prancer, Vixen, Comet, Cupid, Donner, Blitzen and Rudolph.");
            TapGestureRecognizer t_10 = SetTap(a_10);
            q_10.GestureRecognizers.Add(t_10);

            Label q_11 = SetQuestion("How does Santa know who is naughty or nice?");
            Label a_11 = SetAnswer("Santa makes a list each year of kids of all ages from around the world and categorizes them according to whether they have been naughty or nice. Naughty means you have badly misbehaved, while nice means you have been good.");
            TapGestureRecognizer t_11 = SetTap(a_11);
            q_11.GestureRecognizers.Add(t_11);

            Label q_12 = SetQuestion("How does Santa make it around the world in one night?");
            Label a_12 = SetAnswer("Santa Claus is able to deliver gifts around the world in one night thanks to his high-powered sleigh that is outfitted with the most advanced propulsion engine known to man. His sleigh gets a lot of help from his reindeer as well.");
            TapGestureRecognizer t_12 = SetTap(a_12);
            q_12.GestureRecognizers.Add(t_12);

            Label q_13 = SetQuestion("Why do Santa's elves have pointy ears?");
            Label a_13 = SetAnswer("If you happened to see one of Santa's elves, you might have wondered why they have pointed or pointy ears. Pointy ears are just one of the unique characteristics of elves that make them special.");
            TapGestureRecognizer t_13 = SetTap(a_13);
            q_13.GestureRecognizers.Add(t_13);

            Label q_14 = SetQuestion("Why does Santa give coal?");
            Label a_14 = SetAnswer("Santa Claus sometimes gives coal to kids who have been naughty. The practice is intended to encourage kids to behave better.");
            TapGestureRecognizer t_14 = SetTap(a_14);
            q_14.GestureRecognizers.Add(t_14);

            Label q_15 = SetQuestion("Can Santa bring me a puppy?");
            Label a_15 = SetAnswer("While it's not completely out of the question for Santa to bring a pet for Christmas, Santa Claus typically brings presents such as toys. Santa normally does not bring puppies or kittens. The elves who work in Santa's Workshop make presents and toys that Santa delivers each Christmas.");
            TapGestureRecognizer t_15 = SetTap(a_15);
            q_15.GestureRecognizers.Add(t_15);

            Label q_16 = SetQuestion("How do reindeer fly?");
            Label a_16 = SetAnswer("On Christmas Eve, Santa's reindeer are able to fly and help pull Santa's sleigh around the world. While normal reindeer cannot fly, Santa's reindeer are extra special. There are many theories as to how Santa's reindeer fly. Some believe Santa's reindeer hold supernatural powers that allow them to fly on Christmas Eve.");
            TapGestureRecognizer t_16 = SetTap(a_16);
            q_16.GestureRecognizers.Add(t_16);

            // This label reuses the question styling so it looks like a link, but it has no answer
            // label and no toggle.
            Label more = SetQuestion("Additional FAQs");
            TapGestureRecognizer tap = new TapGestureRecognizer();
            // Launcher passes the address to the platform's default handler for web links.
            tap.Tapped += (sender, e) => Launcher.OpenAsync(new Uri("https://polarskywatch.example/faqs/"));
            more.GestureRecognizers.Add(tap);



            // The order of Children is the on-screen order, and each answer directly follows its
            // question so that a revealed answer expands in place beneath it. With Spacing at 0,
            // an answer sits flush under its question. The visible gap between pairs comes only
            // from the 10-unit top margin that SetQuestion gives every question label.
            StackLayout container = new StackLayout
            {
                Children = {
                  q_1,
                  a_1,
                  q_2,
                  a_2,
                    q_3,
                    a_3,
                    q_4,
                    a_4,
                    q_5,
                    a_5,
                    q_6,
                    a_6,
                    q_7,
                    a_7,
                    q_8,
                    a_8,
                    q_9,
                    a_9,
                    q_10,
                    a_10,
                    q_11,
                    a_11,
                    q_12,
                    a_12,
                    q_13,
                    a_13,
                    q_14,
                    a_14,
                    q_15,
                    a_15,
                    q_16,
                    a_16,
                  more
                },
                Spacing = 0,
                Padding = new Thickness(10, 10, 10, 10),
                Orientation = StackOrientation.Vertical
            };
            // The scroll view lets the list scroll once expanded answers grow taller than the
            // screen. The container can be assigned after the scroll view becomes the page
            // content, because the scroll view is the same object either way.
            var scrollView = new ScrollView();
            Content = scrollView;
            scrollView.Content = container;
        }

        /// <summary>
        /// Creates a question label styled as a link: underlined, blue, size 15, with a 10-unit top
        /// margin that separates each pair from the previous one. It attaches no gesture; callers
        /// add the recognizer returned by SetTap or their own.
        /// </summary>
        Label SetQuestion(string question)
        {
            Label label = new Label
            {
                Text = question,
                TextDecorations = TextDecorations.Underline,
                TextColor = Color.Blue,
                FontSize = 15,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            return label;
        }
        /// <summary>
        /// Creates an answer label hidden from the start. A StackLayout gives invisible children no
        /// space, so collapsed answers leave no gap between questions. It uses the same font size
        /// as the questions but keeps the default colour and has no margin.
        /// </summary>
        Label SetAnswer(string answer)
        {
            Label label = new Label
            {
                IsVisible = false,
                Text = answer,
                FontSize = 15,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            return label;
        }
        /// <summary>
        /// Builds a recognizer whose handler captures the given answer label in a closure. A new
        /// recognizer is created on each call, so every question toggles only the label it was
        /// built for.
        /// </summary>
        TapGestureRecognizer SetTap(Label answer)
        {
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                // The open or closed state lives only on the label's IsVisible, with no separate
                // field. The first tap shows the answer, the second hides it, and so on, and each
                // answer can be open independently of the others.
                answer.IsVisible = !answer.IsVisible;
            };
            return tap;
        }
    }
}
