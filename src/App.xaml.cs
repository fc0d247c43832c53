/*
 * Holds shared objects for the whole app: eight Label views with their starting texts and one
 * TrackerDatabase. Each is created the first time its static property is read and then reused for
 * as long as the process runs. Every caller of a property therefore gets the same instance, so a
 * page that shows a label and code that sets its Text work on one shared view. The constructor
 * loads this class's XAML and starts the app at NavigationMain inside a NavigationPage.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Tracker.DAL;

namespace TrackSanta
{
    public partial class App : Xamarin.Forms.Application
    {
        #region Singleton SQLite connection        
        /// <summary>
        /// Each backing field stays null until its property is first read. The property below it
        /// then creates the object and fills the field.
        /// </summary>
        static TrackerDatabase database;
        static Label statusLabel;
        static Label statusValueLabel;
        static Label actionLabel;
        static Label actionValueLabel;
        static Label foodEatenLabel;
        static Label foodEatenValueLabel;
        static Label locationLabel;
        static Label locationValueLabel;

        /// <summary>
        /// The labels come in pairs. Each ...Label holds a fixed caption, and its ...ValueLabel
        /// holds the value beside it, which starts as a placeholder or as empty text.
        /// </summary>
        public static Label StatusLabel
        {
            get
            {
                if (statusLabel == null)
                {
                    statusLabel = new Label { Text = "Status" , TextColor = Color.Black , VerticalOptions = LayoutOptions.Center };
                }
                return statusLabel;
            }
        }

        public static Label StatusValueLabel
        {
            get
            {
                if (statusValueLabel == null)
                {
                    statusValueLabel = new Label { Text = "Making a list, checking it twice", TextColor = Color.Black , VerticalOptions = LayoutOptions.Center };
                }
                return statusValueLabel;
            }
        }

        public static Label ActionLabel
        {
            get
            {
                if (actionLabel == null)
                {
                    actionLabel = new Label { Text = "Presents Delivered", TextColor = Color.Black , VerticalOptions = LayoutOptions.Center };
                }
                return actionLabel;
            }
        }

        public static Label ActionValueLabel
        {
            get
            {
                if (actionValueLabel == null)
                {
                    // This label starts with empty text, so nothing shows beside "Presents
                    // Delivered" until other code sets Text.
                    actionValueLabel = new Label { Text = "", TextColor = Color.Black , VerticalOptions = LayoutOptions.Center };
                }
                return actionValueLabel;
            }
        }

        public static Label FoodEatenLabel
        {
            get
            {
                if (foodEatenLabel == null)
                {
                    foodEatenLabel = new Label { Text = "Cookies Eaten", TextColor = Color.Black , VerticalOptions = LayoutOptions.Center };
                }
                return foodEatenLabel;
            }
        }

        public static Label FoodEatenValueLabel
        {
            get
            {
                if (foodEatenValueLabel == null)
                {
                    // Like ActionValueLabel, this starts empty until a count is written into it.
                    foodEatenValueLabel = new Label { Text = "", TextColor = Color.Black , VerticalOptions = LayoutOptions.Center };
                }
                return foodEatenValueLabel;
            }
        }

        public static Label LocationLabel
        {
            get
            {
                if (locationLabel == null)
                {
                    locationLabel = new Label { Text = "Last Stop", TextColor = Color.Black , VerticalOptions = LayoutOptions.Center };
                }
                return locationLabel;
            }
        }

        public static Label LocationValueLabel
        {
            get
            {
                if (locationValueLabel == null)
                {
                    locationValueLabel = new Label { Text = "The North Pole", TextColor = Color.Black , VerticalOptions = LayoutOptions.Center };
                }
                return locationValueLabel;
            }
        }

        /// <summary>
        /// The database is created on first read rather than at startup, so whatever
        /// TrackerDatabase's constructor does runs when the first caller needs data.
        /// </summary>
        public static TrackerDatabase Database
        {
            get
            {
                if (database == null)
                {
                    database = new TrackerDatabase();
                }
                return database;
            }
        }
        #endregion

        public App()
        {
            // This loads the markup half of this partial class before MainPage is set.
            InitializeComponent();
            // Wrapping the first page in a NavigationPage gives it a navigation bar and a stack
            // that later pages can be pushed onto. Blog's title view only appears inside such a
            // bar.
            MainPage = new NavigationPage(new NavigationMain());
        }

        /// <summary>
        /// The lifecycle hooks are empty, so nothing is saved on sleep or reloaded on resume. The
        /// static labels and database keep their state only while the process lives.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
