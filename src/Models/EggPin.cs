namespace TrackSanta.Models
{
    /// <summary>
    /// A row of table EggPin, filtered by its marker.
    /// </summary>
    public class EggPin
    {
        public decimal BunnyPinMarker { get; set; }
    }
}
