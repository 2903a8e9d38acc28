/*
 * Collects the string names used for analytics events: group names, location and character event
 * bases, suffixes, source tags, and screen or tap events.
 */
namespace DRARITEC.Bears3.Stats
{
    public class StatConstants
    {
        public const string GroupLocation = "Location";
        public const string GroupOfferShow = "Offer_show";
        public const string GroupIap = "IAP";
        
        /// <summary>
        /// These are bases that StatsUtility.GetEvent joins to a suffix with an underscore; for
        /// example, EventAr with SuffixFree gives "AR_free".
        /// </summary>
        public const string EventPirate = "Pirate";
        public const string EventTrack = "Track";
        public const string EventAr = "AR";
        public const string EventChar = "Char";
        /// <summary>
        /// The suffixes mark a location as free, paid or sold as an offer; StatsUtility picks
        /// SuffixPaid or SuffixFree from a purchase flag.
        /// </summary>
        public const string SuffixFree = "free";
        public const string SuffixPaid = "paid";
        public const string SuffixOffer = "offer";
        public const string EventFullVersion = "Full_version";
        public const string EventFromMain = "from_main";
        public const string EventFromQuest = "from_quest";
        public const string EventFromQuestNo = "no_quest";
        public const string EventFromPlanet = "from_planet";
        public const string EventFromSpaceship = "from_spaceship";
        public const string EventFromHudButton = "from_HUD_button";
        
        public const string EventMainScreen = "Main_screen";
        public const string EventCharSelection = "Char_selection";
        public const string EventLocTimeEnded = "Loc_Time_ended";
        public const string EventLockBuyTapped = "Lock_BUY_tapped";
        public const string EventCrioTapped = "Crio_tapped";
        public const string EventArItemsTapped = "AR_items_tapped";

        /// <summary>
        /// Offer events for the Track and Pirate locations are written out in full here instead of
        /// being built with GetEvent.
        /// </summary>
        public const string EventTrackOfferChar = "Track_offer_char";
        public const string EventTrackOfferTimeEnd = "Track_offer_timeend";
        public const string EventTrackOfferBuyTapped = "Track_offer_BUY_tapped";
        
        public const string EventPirateOfferChar = "Pirate_offer_char";
        public const string EventPirateOfferTimeEnd = "Pirate_offer_timeend";
        public const string EventPirateOfferBuyTapped = "Pirate_offer_BUY_tapped";
    }
}
