namespace TrackSanta.Models
{
    /// <summary>
    /// One stop on Santa's route, a row of table BunnyPin. Day is "Eve" (24 December) or "Day"
    /// (25 December), Time is an Eastern time of day such as "5:00 AM".
    /// </summary>
    public class BunnyPin
    {
        public string Day { get; set; }
        public string Time { get; set; }
        public string Location { get; set; }
        public long BasketsDeliveredLow { get; set; }
        public long CarrotsEatenLow { get; set; }
    }
}
