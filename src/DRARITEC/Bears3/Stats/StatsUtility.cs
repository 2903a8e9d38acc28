
/*
 * Maps game locations and store product ids to analytics event names built from StatConstants, and
 * returns null for anything it does not recognise.
 */
namespace DRARITEC.Bears3.Stats
{
    public static class StatsUtility
    {
        /// <summary>
        /// Only the pirates, track and AR scenes yield a name; for example, LOC_Track gives
        /// "Track_paid" when isPurchased is true and "Track_free" when it is false.
        /// </summary>
        public static string GetLocParametre(Scenes scene, bool isPurchased)
        {
            string location;
            switch (scene)
            {
                case Scenes.LOC_Pirates:
                    location = StatConstants.EventPirate;
                    break;
                case Scenes.LOC_Track:
                    location = StatConstants.EventTrack;
                    break;
                case Scenes.LOC_ARKIT:
                    location = StatConstants.EventAr;
                    break;
                default:
                    return null;
            }

            return GetEvent(location, isPurchased ? StatConstants.SuffixPaid : StatConstants.SuffixFree);
        }
        
        /// <summary>
        /// The full-version id returns Full_version unchanged, and the other ids become offer
        /// names; for example, the pirates id gives "Pirate_offer" and the team id gives
        /// "Char_offer".
        /// </summary>
        public static string GetPurchaseParametre(string purchaseId)
        {
            switch (purchaseId)
            {
                case "com.fenbemex.bears3.fullversion":
                    return StatConstants.EventFullVersion;
                case "com.fenbemex.bears3.pirates":
                    return GetEvent(StatConstants.EventPirate, StatConstants.SuffixOffer);
                case "com.fenbemex.bears3.track":
                    return GetEvent(StatConstants.EventTrack, StatConstants.SuffixOffer);
                case "com.fenbemex.bears3.team":
                    return GetEvent(StatConstants.EventChar, StatConstants.SuffixOffer);
                case "com.fenbemex.bears3.setar":
                    return GetEvent(StatConstants.EventAr, StatConstants.SuffixOffer);
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Joins the name and the suffix with an underscore.
        /// </summary>
        public static string GetEvent(string name, string suffix) =>
            string.Format("{0}_{1}", name, suffix);
    }
}
