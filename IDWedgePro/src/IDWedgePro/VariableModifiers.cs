/*
 * Turns state, province and country codes into long names through two fixed tables and one shared
 * lookup. The lookup trims the code and compares it ignoring case. A code that is not in the table
 * comes back exactly as given, and null comes back as an empty string. A caller never gets null
 * and never needs to check first.
 */
using System;
using System.Collections.Generic;

namespace IDWedgePro
{
    /// <summary>
    /// Turns the codes the parsers fill into long names for formulas and data files; a code that
    /// is not known is returned as it is.
    /// </summary>
    public static class VariableModifiers
    {
        /// <summary>
        /// Covers the fifty states, DC, and the Canadian provinces and territories. Both NL and NF
        /// map to Newfoundland and Labrador, so either code works. "ID" is Idaho here, whatever
        /// else that key means elsewhere.
        /// </summary>
        private static readonly Dictionary<string, string> States = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "AL", "Alabama" }, { "AK", "Alaska" }, { "AZ", "Arizona" }, { "AR", "Arkansas" }, { "CA", "California" },
            { "CO", "Colorado" }, { "CT", "Connecticut" }, { "DE", "Delaware" }, { "DC", "District of Columbia" },
            { "FL", "Florida" }, { "GA", "Georgia" }, { "HI", "Hawaii" }, { "ID", "Idaho" }, { "IL", "Illinois" },
            { "IN", "Indiana" }, { "IA", "Iowa" }, { "KS", "Kansas" }, { "KY", "Kentucky" }, { "LA", "Louisiana" },
            { "ME", "Maine" }, { "MD", "Maryland" }, { "MA", "Massachusetts" }, { "MI", "Michigan" }, { "MN", "Minnesota" },
            { "MS", "Mississippi" }, { "MO", "Missouri" }, { "MT", "Montana" }, { "NE", "Nebraska" }, { "NV", "Nevada" },
            { "NH", "New Hampshire" }, { "NJ", "New Jersey" }, { "NM", "New Mexico" }, { "NY", "New York" },
            { "NC", "North Carolina" }, { "ND", "North Dakota" }, { "OH", "Ohio" }, { "OK", "Oklahoma" }, { "OR", "Oregon" },
            { "PA", "Pennsylvania" }, { "RI", "Rhode Island" }, { "SC", "South Carolina" }, { "SD", "South Dakota" },
            { "TN", "Tennessee" }, { "TX", "Texas" }, { "UT", "Utah" }, { "VT", "Vermont" }, { "VA", "Virginia" },
            { "WA", "Washington" }, { "WV", "West Virginia" }, { "WI", "Wisconsin" }, { "WY", "Wyoming" },
            { "AB", "Alberta" }, { "BC", "British Columbia" }, { "MB", "Manitoba" }, { "NB", "New Brunswick" },
            { "NL", "Newfoundland and Labrador" }, { "NF", "Newfoundland and Labrador" }, { "NT", "Northwest Territories" },
            { "NS", "Nova Scotia" }, { "NU", "Nunavut" }, { "ON", "Ontario" }, { "PE", "Prince Edward Island" },
            { "QC", "Quebec" }, { "SK", "Saskatchewan" }, { "YT", "Yukon" },
        };

        /// <summary>
        /// Only the three-letter codes USA and CAN are known; a two-letter "US" or any other
        /// country code is returned unchanged.
        /// </summary>
        private static readonly Dictionary<string, string> Countries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "USA", "United States" }, { "CAN", "Canada" },
        };

        public static string GetLongStateName(string state)
        {
            return Lookup(States, state);
        }

        public static string GetLongCountryName(string country)
        {
            return Lookup(Countries, country);
        }

        /// <summary>
        /// The trim applies only to the search, not to the fallback. " tx " finds Texas, but " ZZ "
        /// comes back as " ZZ ", spaces included. Null returns before Trim, which would otherwise
        /// throw.
        /// </summary>
        private static string Lookup(Dictionary<string, string> names, string code)
        {
            string name;
            if (code == null)
            {
                return string.Empty;
            }
            return names.TryGetValue(code.Trim(), out name) ? name : code;
        }
    }
}
