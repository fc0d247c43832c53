/*
 * Hosts a drawer menu beside a detail page that starts on Index; picking a menu item replaces the
 * detail with a fresh page of that item's type and closes the drawer.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.SimpleAudioPlayer;

namespace TrackSanta
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class NavigationMain : MasterDetailPage
  {
    NavigationMainMaster mainMaster;
    public NavigationMain()
    {
      NavigationPage.SetHasNavigationBar(this, false);

      mainMaster = new NavigationMainMaster();
      Master = mainMaster;
      Detail = new NavigationPage(new Index());

      mainMaster.ListView.ItemSelected += OnItemSelected;
    }

    void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
      var item = e.SelectedItem as NavigationMasterItem;
      if (item != null)
      {
        // Activator.CreateInstance needs a public parameterless constructor on Target, and each
        // selection builds a new page, so no page state carries over.
        Detail = new NavigationPage((Page)System.Activator.CreateInstance(item.Target));
        // Clearing the selection lets the same item fire ItemSelected again when it is picked
        // twice in a row.
        mainMaster.ListView.SelectedItem = null;
        IsPresented = false;
      }
    }
  }//NavigationMain:MasterDetailPage
}//namespace
