/*
 * Builds a page that lists blog posts from an RSS feed, with a logo shown in the navigation bar.
 * The constructor shows an empty scrolling list at once, reads the feed on a worker thread, and
 * then continues on the UI thread. For each feed item, that continuation adds a title label, a
 * date-and-author label and a WebView showing the item's description as HTML. The three Set...
 * helpers only build styled Label views, and SetDescription's label is used just to carry the HTML
 * text. Links tapped inside a post open outside the app instead of inside the WebView.
 */
using System;
using System.Threading.Tasks;
using System.Xml;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackSanta
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Blog : ContentPage
    {
        public Blog()
        {
            StackLayout titleView = new StackLayout();
            Image image = new Image();
            // FromStream takes a function, so the logo is read by name through Utils.GetStream
            // only when the image loads. Nothing is read here.
            image.Source = ImageSource.FromStream(() => Utils.GetStream("TrackSanta.Images.logo_text.png"));
            image.HeightRequest = 45;
            titleView.Children.Add(image);
            NavigationPage.SetTitleView(this, titleView);
            var rss = new XmlDocument();
            // The feed is read off the main thread, so the page shows at once and a slow network
            // doesn't freeze it.
            var loading = Task.Run(() =>
            {
                // The BLOG_FEED_URL environment variable chooses the feed. When it is unset, the
                // built-in address is used.
                using (var reader = new XmlTextReader(Environment.GetEnvironmentVariable("BLOG_FEED_URL") ?? "https://feed-host.example/category/blog/feed/"))
                {
                    // With no resolver set, external resources that the feed refers to, such as a
                    // DTD, are not fetched while it loads.
                    reader.XmlResolver = null;
                    rss.Load(reader);
                }
            });
            var scrollView = new ScrollView();
            var stackLayout = new StackLayout() { Spacing = 0, Padding = new Thickness(10, 0, 10, 10), Orientation = StackOrientation.Vertical };
            // Content is set before any posts exist, so the empty scroll view shows while the feed
            // is still loading.
            Content = scrollView;
            scrollView.Content = stackLayout;
            // The posts are added on the main thread once the feed is read. A feed that can't be
            // read, such as with no network, gives an alert and leaves the page empty.
            loading.ContinueWith(loaded =>
            {
                if (loaded.IsFaulted)
                {
                    DisplayAlert("Alert", "The blog could not be loaded.  Please try again.", "OK");
                    return;
                }
                // Only item elements directly under rss/channel are read. A feed with none adds
                // nothing and shows no alert.
                var list = rss.SelectNodes("rss/channel/item");
                foreach (XmlNode node in list)
                {
                    var title = SetTitle(node.SelectSingleNode("title").InnerText);
                    // The date is shown as full month name, two-digit day and four-digit year,
                    // then " BY " and the dc:creator text, all in upper case.
                    var pubdate = SetPublishDate(node.SelectSingleNode("pubDate").InnerText, node["dc:creator"].InnerText);
                    var description = SetDescription(node.SelectSingleNode("description").InnerText);
                    stackLayout.Children.Add(title);
                    stackLayout.Children.Add(pubdate);
                    var blogPost = new WebView();
                    // URLs starting with "http", which covers https, are handed to the system
                    // launcher. Their navigation is then cancelled, so the WebView stays on the
                    // post's HTML. Other URLs navigate normally.
                    blogPost.Navigating += (s, e) => {
                        if(e.Url.StartsWith("http"))
                        {
                            try
                            {
                                Uri uri = new Uri(e.Url);
                                Launcher.OpenAsync(uri);
                            }
                            catch (Exception)
                            {
                                // Ignore. Embedded page resources (such as tracking images) may raise
                                // navigation requests that the launcher cannot open as web pages.
                            }
                            // Navigation is cancelled even when the launcher fails, so a link that
                            // can't be opened does nothing at all.
                            e.Cancel = true;
                        }
                    };
                    var htmlWebViewSource = new HtmlWebViewSource();
                    htmlWebViewSource.Html = description.Text;
                    blogPost.Source = htmlWebViewSource;
                    // Each post gets the same fixed height whatever the length of its HTML.
                    blogPost.HeightRequest = 270;
                    stackLayout.Children.Add(blogPost);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        Label SetTitle(string title)
        {
            Label label = new Label()
            {
                Text = title,
                TextColor = Color.DarkOrchid,
                FontSize = 19,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            return label;
        }

        Label SetPublishDate(string date, string creator)
        {
            Label label = new Label()
            {
                Text = DateTime.Parse(date).ToString("MMMM dd, yyyy").ToUpper() + " BY " + creator.ToUpper(),
                FontSize = 12,
                Margin = new Thickness(0, 10, 0, 10),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            return label;
        }

        Label SetDescription(string description)
        {
            Label label = new Label()
            {
                Text = description,
                FontSize = 12,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            return label;
        }
    }
}
