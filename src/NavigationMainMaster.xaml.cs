/*
 * Builds the drawer content: a logo button above a list of six menu entries, each pairing a title
 * with a page type. NavigationMain reads the list through the ListView property and turns a
 * selection into a new detail page. The list exists only after the constructor runs, so the owner
 * must subscribe after creating this page. Tapping the logo pushes a new Index page onto this
 * page's own navigation stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;

namespace TrackSanta
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NavigationMainMaster : ContentPage
	{
    ListView listView;
    public ListView ListView
    {
      get { return listView; }
    }
    public NavigationMainMaster()
    {
      // List order is display order, so this sequence sets the menu order.
      var masterPageItems = new List<NavigationMasterItem>();

      masterPageItems.Add(new NavigationMasterItem
      {
        Title = "Santa Tracker",
        Target = typeof(Tracker)
      });
      masterPageItems.Add(new NavigationMasterItem
      {
        Title = "FAQs",
        Target = typeof(FAQs)
      });
      masterPageItems.Add(new NavigationMasterItem
      {
        Title = "Christmast Countdown",
        Target = typeof(CountDown)
      });
      masterPageItems.Add(new NavigationMasterItem
      {
        Title = "Blog",
        Target = typeof(Blog)
      });
      masterPageItems.Add(new NavigationMasterItem
      {
        Title = "About Us",
        Target = typeof(AboutUs)
      });
      masterPageItems.Add(new NavigationMasterItem
      {
        Title = "Contact Us",
        Target = typeof(ContactUs)
      });
      
      // Each row's cell is built from the template below, bound to one NavigationMasterItem.
      listView = new ListView
      {
        Margin = new Thickness(0, 10, 0, 0),
        ItemsSource = masterPageItems,
        ItemTemplate = new DataTemplate(() =>
        {
          var grid = new Grid { Padding = new Thickness(5, 10),};
          // A fixed 30-unit column holds the icon, and the star column gives the title the rest of
          // the width.
          grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
          grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
          var image = new Image();
          // Binds to Icon, so an item with no Icon shows an empty image column.
          image.SetBinding(Image.SourceProperty, "Icon");
          var label = new Label { VerticalOptions = LayoutOptions.FillAndExpand, };
          label.SetBinding(Label.TextProperty, "Title");
          grid.Children.Add(image);
          // Column 1, row 0 puts the title to the right of the icon, which defaults to column 0.
          grid.Children.Add(label, 1, 0);
          return new ViewCell { View = grid, };
        }),
        SeparatorVisibility = SeparatorVisibility.None
      };
      Title = "Santa Tracker";
      var _logo = new ImageButton();
      _logo.Clicked += _logo_Clicked;
      _logo.BackgroundColor = Color.White;
      Content = new StackLayout
      {
        Children = {_logo, listView}
      };
    }
    async void _logo_Clicked(object sender, EventArgs e)
    {
      // A new Index is created on each tap, so repeated taps stack several copies.
      var _targetPage = new Index();
      await this.Navigation.PushAsync(_targetPage);
    }//_logo_Clicked
	}//NavigationMainMaster:ContentPage
}//namespace
