/*
 * Builds a search URL for either eBay or StampWants from the country, catalog and Fenmenix values
 * fixed at construction. Every literal piece of the URL comes from Embedded.StringTable by numeric
 * ID. The eBay path fills empty inputs with defaults, then chooses a country segment: a rewritten
 * country name, or nothing when the category is in a comma-separated list. Two fixed cases and the
 * rule table can then override that segment. The other path joins the rewritten country name and
 * category in one of two shapes, depending on whether a Fenmenix value was given.
 */
using System;
using System.Text;

namespace SyvoTo
{
    public class EBaySWLib
    {
        /// <summary>
        /// Set only by the constructor. The GetURL branch that reads each value takes its Length or
        /// calls Replace on it without a null check, so null makes that branch throw.
        /// </summary>
        private string _Country;
        private string _CatEBay;
        private string _CatStampWants;
        private string _FullName;
        private string _Fenmenix;

        //
        // catalog / country rules for the eBay search: { catalog, country, search term }
        //
        private static readonly int[,] _CountryRules = new int[,]
        {
            { 56092, 56397, 56426 },
            { 56441, 56450, 56497 },
            { 56574, 56585, 56598 },
            { 56665, 56676, 56689 },
            { 56665, 56837, 56854 },
            { 56665, 56998, 57015 },
            { 56665, 57159, 57182 },
            { 57322, 57331, 57384 },
            { 57497, 57506, 57531 },
            { 57497, 57608, 57649 },
            { 57497, 57752, 57827 },
            { 57497, 57898, 57921 },
            { 57497, 57996, 58023 },
            { 58102, 58113, 58142 },
            { 58102, 58189, 58214 },
            { 58102, 58267, 58284 },
            { 58329, 58340, 58355 },
            { 58329, 58384, 58399 },
            { 58428, 58439, 58468 },
            { 58428, 58495, 58508 },
            { 58535, 58544, 58559 },
            { 58535, 58584, 58611 },
            { 58640, 58651, 58666 },
            { 58640, 58719, 58732 },
            { 58640, 58787, 58806 },
            { 58855, 58866, 58899 },
            { 58855, 58926, 58939 },
            { 58992, 59003, 59020 },
            { 58992, 59069, 59122 },
            { 58992, 59153, 59184 },
            { 59253, 59264, 59275 },
            { 59253, 59330, 59343 },
            { 59253, 59396, 59417 },
            { 59462, 59473, 59486 },
            { 59462, 59569, 59586 },
            { 59462, 59665, 59704 },
            { 59755, 59766, 59811 },
            { 59755, 59840, 59855 },
            { 59886, 59897, 59914 },
            { 59886, 59945, 59962 },
            { 59993, 60004, 59962 },
            { 59993, 60017, 60052 },
            { 60099, 60110, 60123 },
            { 60099, 60148, 60193 },
            { 60099, 60220, 60265 },
            { 60322, 60333, 60350 },
            { 60322, 60403, 60424 },
            { 60473, 60484, 60499 },
            { 60473, 60556, 60591 }
        };
        
        /// <summary>
        /// Only eBay selects the eBay branch of GetURL; every other value, StampWants included,
        /// takes the other branch.
        /// </summary>
        public enum SearchType
        {
            eBay,
            StampWants
        }

        /// <summary>
        /// Stores the arguments unchanged, with no checks; an empty string means "not given" to
        /// GetURL.
        /// </summary>
        public EBaySWLib(string country, string catEBay, string catStampWants, string fullName, string fenmenix)
        {
            _FullName = fullName;
            _CatEBay = catEBay;  
            _CatStampWants = catStampWants;  
            _Country = country; 
            _Fenmenix = fenmenix;
        }

        public string GetURL (SearchType type)
        {
            string site = string.Empty;
            string urlCountry = string.Empty;
            string urlFenmenix = string.Empty;
            string urlNbr = string.Empty;
            string urlMid = string.Empty;
            string urlCat = string.Empty;
            string urlTail = string.Empty;
            string url = string.Empty;
            
            string CountryX;
            string FenmenixNbr;
            string CatX;
            string CountryXComb;
            string CatSW;

            if(type == SearchType.eBay)
            {
                //
                // locals with defaults
                //
                CatX = _CatEBay;
                // The fallback is entry 56092, the same catalog the two fixed cases and the first
                // rule test, so an empty category can still match them.
                if(CatX.Length == 0)
                    CatX = Embedded.StringTable.GetString(56092);
                     
                FenmenixNbr = _Fenmenix;
                if(FenmenixNbr.Length == 0)
                    FenmenixNbr = Embedded.StringTable.GetString(1011);
                     
                // The full name takes precedence; the short country value is used only when the
                // full name is empty.
                CountryX = _FullName;
                if(CountryX.Length == 0)
                    CountryX = _Country;

                //
                // eBay
                //
                site = Embedded.StringTable.GetString(56099);
                if (FenmenixNbr.Length == 0)
                    urlFenmenix = "";
                else
                    urlFenmenix = Embedded.StringTable.GetString(56247);
                    
                urlNbr = FenmenixNbr;
                                          
                // The test uses the raw _CatEBay, not the defaulted CatX, and compares
                // case-insensitively. For a listed category the country segment stays empty unless
                // a rule below sets it.
                if(!ContainsItem(Embedded.StringTable.GetString(56254), _CatEBay, ','))
                {
                    CountryXComb = CountryX.Replace(Embedded.StringTable.GetString(9378), Embedded.StringTable.GetString(56247));
                    urlCountry = CountryXComb;
                }
                else
                {
                    CountryXComb = "";
                    urlCountry = "";
                }
             
                //                
                // Catalog Rules for eBay search                
                //
                if (CatX.Equals(Embedded.StringTable.GetString(56092)) && CountryX.Equals(Embedded.StringTable.GetString(56307)))
                    urlCountry = CountryXComb + Embedded.StringTable.GetString(56328);

                // Like the case above, this appends a suffix to CountryXComb, so a listed category
                // yields only the suffix. Both cases need exact, case-sensitive matches.
                if (CatX.Equals(Embedded.StringTable.GetString(56092)) && CountryX.Equals(Embedded.StringTable.GetString(56353)))
                    urlCountry = CountryXComb + Embedded.StringTable.GetString(56366);

                // Rows are checked in order without stopping, so when several rows match, the last
                // one wins. A match replaces the whole country segment, including any suffix set
                // above.
                for (int rule = 0; rule < _CountryRules.GetLength(0); rule++)
                {
                    if (CatX.Equals(Embedded.StringTable.GetString(_CountryRules[rule, 0])) && CountryX.Equals(Embedded.StringTable.GetString(_CountryRules[rule, 1])))
                        urlCountry = Embedded.StringTable.GetString(_CountryRules[rule, 2]);
                }

                urlMid = Embedded.StringTable.GetString(60620);
                urlCat = CatX;
                urlTail = Embedded.StringTable.GetString(60687);

                // Because the Fenmenix value was defaulted above, the separator from entry 56247
                // is normally present. That entry is also the replacement text inside the country
                // segment.
                url = site + urlCountry + urlFenmenix + urlNbr + urlMid + urlCat + urlTail;
            }// if eBay
            else
            {
                // Unlike the eBay branch, no default is applied here, so an empty value selects
                // the shorter URL shape below.
                FenmenixNbr = _Fenmenix;

                CountryX = _FullName;
                if (CountryX.Length == 0)
                    CountryX = _Country;
                // The replacement text is entry 60780, the same entry used as the separator before
                // the Fenmenix value below.
                CountryX = CountryX.Replace(Embedded.StringTable.GetString(9378), Embedded.StringTable.GetString(60780));
                site = CountryX;
                     
                CatSW = _CatStampWants; 
                if (CatSW.Length == 0)
                    CatSW = Embedded.StringTable.GetString(18266);
                // In this branch urlCountry holds the StampWants category, not a country.
                urlCountry = CatSW;

                // With a value: prefix, country, separator, value, entry 60923, category, entry
                // 60944. Without one, the separator and value are dropped and the URL ends with
                // entry 60983 instead.
                if (FenmenixNbr.Length > 0)
                {
                    urlFenmenix = FenmenixNbr;
                    url = Embedded.StringTable.GetString(60783) + CountryX + Embedded.StringTable.GetString(60780) + urlFenmenix + Embedded.StringTable.GetString(60923) + urlCountry + Embedded.StringTable.GetString(60944);
                }
                else
                {
                    url = Embedded.StringTable.GetString(60783) + CountryX + Embedded.StringTable.GetString(60923) + urlCountry + Embedded.StringTable.GetString(60983);
                }
            }
        
            return url; 
        }

        
        /// <summary>
        /// Splits source on the delimiter and compares lookFor with each whole piece, ignoring case
        /// and without trimming, so " a" does not match "a". An empty lookFor matches only when the
        /// source has an empty piece, as with ",," or a trailing comma.
        /// </summary>
        private bool ContainsItem (string source, string lookFor, char delimiter)
        {
            string[] list;

            list =  source.Split (new char[] {delimiter});
            
            foreach (string c in list)
            {
                if (String.Compare(lookFor, c, true) == 0)
                    return true;
            }

            return false;
        }
    }
}
