/*
 * Offers ratings from 0 to 5 in a dropdown, labelled by star strings built once in the static
 * constructor, with a localized label for no rating. The static constructor runs before any static
 * member is used, so the star character is always set before the helpers read it. BuildStarString
 * and TryCountStars convert between a count and a star string.
 */
using System;
using System.Collections.Generic;

namespace BelviVo.UI.Controls
{
   public class RatingControlDropdown:OptionPicker<int>
    {
        static string blackstar;
        public RatingControlDropdown(string n, int l = 0, int v = 0, int s = 0) : base(n, l, v, s)
        {
            // Label i sits at the same index as value i, so 3 shows three stars.
            ValueLabels = FilterRatings;
            Values = new List<int>() { 0, 1, 2, 3,4,5 };
            SelectedItem = 0;
            ToolTip =LanraVia.Localization.AppResources.Rating;
        }
        public static string BuildStarString(int rating)
        {
            // Zero gives an empty string, not the localized no-rating label.
            if(rating == 0)
            {
                return "";
            }
            return new string(blackstar[0],rating);
        }
        static List<string> filterRatings;
        static public List<string> FilterRatings { get { return filterRatings; } }

        static RatingControlDropdown()
        {
             blackstar = "★";

            var ratingMenu = new List<string>();
            ratingMenu.Add(LanraVia.Localization.AppResources.NoRating);
            ratingMenu.Add(blackstar);
            ratingMenu.Add(blackstar+blackstar);
            ratingMenu.Add(blackstar + blackstar+blackstar);
            ratingMenu.Add(blackstar + blackstar + blackstar + blackstar);
            ratingMenu.Add(blackstar + blackstar + blackstar+blackstar+blackstar);
            filterRatings = ratingMenu;
        }

        public static bool TryCountStars(object item, out int rating)
        {

            // The item is cast to string, so it must be a string.
            if ((string)item == FilterRatings[0])
            {
                rating = 0;
                return true;
            }

            if (((string)item).Contains(blackstar))
                        {
                // Splitting on the star gives one more piece than stars, so "★★★" yields four
                // pieces and a rating of 3.
                rating = ((string)item).Split(blackstar[0]).Length - 1;
                return true;
            }

            if ((string)item == "★★★★★")
            {
                rating = ((string)item).Split(blackstar[0]).Length - 1;
                return true;
            }
            // Any other text yields 0 and false.
            rating = 0;
            return false;
        }
    }
}
