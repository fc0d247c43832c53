/*
 * Declares a Xamarin.Forms view whose ad unit identifier is a bindable string property that
 * defaults to an empty string.
 */
using Xamarin.Forms;

namespace TrackSanta
{
    public class AdMobView : View
    {
        /// <summary>
        /// Backing store for AdUnitId, so the value can be set directly or through a binding.
        /// </summary>
        public static readonly BindableProperty AdUnitIdProperty =
            BindableProperty.Create(propertyName: "AdUnitId",
                returnType: typeof(string),
                declaringType: typeof(AdMobView),
                defaultValue: string.Empty);

        public string AdUnitId
        {
            get => (string)GetValue(AdUnitIdProperty);
            set => SetValue(AdUnitIdProperty, value);
        }
    }
}
