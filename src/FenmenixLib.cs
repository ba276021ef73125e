/*
 * Converts catalogue keys into fixed-width stored strings and reports problems through lastResult,
 * which ErrorMessage and Error expose. FormatCustom splits a key into up to three digit or letter
 * runs according to a CustomCat template, pads each run to its configured width and passes the
 * joined text through MapToDB. SyvoTo-type templates and FormatAltCatalog go through
 * FormatFenmenix instead. It strips spaces, marks each character as digit or letter in a criteria
 * string, and picks a layout from that pattern, often three five-character blocks built by
 * FormatBlocks. FormatCustom and ParseFenmenix clear lastResult on entry and, on failure, set it
 * and hand back the unformatted input, so callers must check Error after each call.
 */
namespace SyvoTo {
    using System;
    using System.Text;

    public partial class FenmenixLib {

        /// <summary>
        /// Every character a key may hold: digits, both letter cases and underscore. FormatCustom
        /// and ParseFenmenix both reject any other character.
        /// </summary>
        const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_";
        /// <summary>
        /// Width of a key laid out as three five-character blocks; ParseFenmenix rejects stripped
        /// input longer than this.
        /// </summary>
        public const int FENMENIX_LEN = 15;
        /// <summary>
        /// Only this character is removed by RemoveSpaces; tabs and other white space stay in the
        /// string.
        /// </summary>
        const char SpaceChar = ' ';

        const string Spaces2 = "  ";
        const string Spaces3 = "   ";
        const string Spaces4 = "    ";
        const string Spaces5 = "     ";

        const bool IsEnabled = true;

        private string country;
        /// <summary>
        /// Error message of the latest formatting call; an empty string means that call succeeded.
        /// </summary>
        private string lastResult;

        public FenmenixLib(string country) {
            this.country = country;
        }

        public string ErrorMessage { get { return lastResult; } }
        /// <summary>
        /// The format methods hand back their input instead of throwing, so this is how a caller
        /// detects failure.
        /// </summary>
        public bool Error { get { return lastResult.Length > 0; } }

        public string Country { get { return country; } set { country = value; } }

        public string TranslateCatalogID(CustomCat cat) {

            // This produces the enum name followed by the three lengths, for example
            // "Numeric-5-0-0", the form the overload below parses.
            return cat.Type.ToString() + "-" + cat.Length1.ToString() + "-" + cat.Length2.ToString() + "-" + cat.Length3.ToString();
        }

        /// <summary>
        /// The type is the enum name before the first '-'. The three lengths are then read from the
        /// next three fields, and a missing or non-numeric field throws an exception.
        /// </summary>
        public void TranslateCatalogID(ref CustomCat cat, string value) {
            // Fields after the fourth are ignored; fewer than four fields make the indexing below
            // throw.
            string[] parts = value.Split('-');

            // A name matching none of these leaves cat.Type as it was passed in; Equals here is
            // ordinal and case-sensitive.
            if (parts[0].Equals("SyvoTo")) cat.Type = CatalogType.SyvoTo;
            if (parts[0].Equals("Numeric")) cat.Type = CatalogType.Numeric;
            if (parts[0].Equals("NumericAlpha")) cat.Type = CatalogType.NumericAlpha;
            if (parts[0].Equals("AlphaNumeric")) cat.Type = CatalogType.AlphaNumeric;
            if (parts[0].Equals("NumericAlphaNumeric")) cat.Type = CatalogType.NumericAlphaNumeric;
            if (parts[0].Equals("AlphaNumericAlpha")) cat.Type = CatalogType.AlphaNumericAlpha;
            if (parts[0].Equals("Alpha")) cat.Type = CatalogType.Alpha;
            

            cat.Length1 = int.Parse(parts[1]);
            cat.Length2 = int.Parse(parts[2]);
            cat.Length3 = int.Parse(parts[3]);
        }

        public bool IsMainVariety(string fenmenix) {
            // Only keys of exactly FENMENIX_LEN characters can be main varieties; any other length is
            // rejected before decoding.
            if( fenmenix.Length == FENMENIX_LEN ) {
                fenmenix = this.MapFromDB( fenmenix );
                // The comparison runs on the decoded form, in which positions 10 to 14 hold "
                // MAIN" for plain numeric entries. This only works because ParseFenmenix builds main
                // varieties as " MAIN" + five padded digits + " MAIN", fifteen characters in all.
                return fenmenix.Substring(10,5).Equals(" MAIN");
            }
            else
                return false;
        }

        /// <summary>
        /// Returns false as soon as an upper-case 'A' appears, so on a criteria string from
        /// ParseFenmenix it is true only when every character was a digit. A lower-case 'a' does
        /// not count.
        /// </summary>
        bool IsWithoutHyphen( string input ) {
            if (input.IndexOf("A") >= 0) {
                return false;
            }
            return true;
        }

        public string Unformat(string value) {
            // Every space in the MapFromDB result is removed, wherever it sits in the key.
            return RemoveSpaces(this.MapFromDB(value));
        }

        public string FormatCustom(string value, CustomCat template) {
            // Cleared first so that the checks below can treat any non-empty message as failure.
            lastResult = string.Empty;

            // SyvoTo templates ignore the three lengths and use the layout rules of
            // FormatFenmenix, with user true so the entry keeps its case.
            if (template.Type == CatalogType.SyvoTo) {
                return this.FormatFenmenix( value, true );
            }

            string formText = string.Empty;
            try {
                
                // find out our criteria
                string p1 = string.Empty;
                string p2 = string.Empty;
                string p3 = string.Empty;

                // find out if we're done parsing
                if (value.Length == 0) {
                    
                    // The switch has only a default branch, so an empty value always ends with
                    // this message and the empty string is returned.
                    switch (template.Type) {

                        default: 
                            lastResult = "We don't know that fenmenix number type";
                            break;
                    }

                    return value;
                }

                // Start of constraint parse
                char c;
                // phase tells which run is being filled, 1 to 3. It only moves forward, when a
                // character of the other kind starts the template's next part; AlphaNumeric and
                // AlphaNumericAlpha jump straight to 2 on a leading digit, leaving p1 empty.
                int phase = 1;
                for (int i = 0; i < value.Length; ++i) {
                    c = value[i];

                    if (Alphabet.IndexOf(c) < 0) {
                        lastResult = "Invalid Character, must contain numeric or alpha characters";
                        return value;
                    }

                    // Only ASCII digits count as numeric; every other allowed character,
                    // underscore included, takes the letter branch.
                    bool is_num = (c >= '0' && c <= '9');

                    if (is_num) {

                        // Alpha keeps digits in p1 as well as letters, so an Alpha template only
                        // limits length.
                        if (phase == 1) {

                            if (template.Type == CatalogType.AlphaNumeric) {
                                phase = 2;
                                p2 += c;
                            }
                            if (template.Type == CatalogType.AlphaNumericAlpha) {
                                phase = 2;
                                p2 += c;
                            }

                            if (template.Type == CatalogType.Numeric) {
                                p1 += c;
                            }
                            if (template.Type == CatalogType.Alpha) {
                                p1 += c;
                            }
                            if (template.Type == CatalogType.NumericAlpha) {
                                p1 += c;
                            }
                            if (template.Type == CatalogType.NumericAlphaNumeric) {
                                p1 += c;
                            }
                        }
                        else if (phase == 2) {

                            // AlphaNumeric and AlphaNumericAlpha keep adding digits to their
                            // second part.
                            if (template.Type == CatalogType.AlphaNumeric) {
                                p2 += c;
                            }
                            if (template.Type == CatalogType.AlphaNumericAlpha) {
                                p2 += c;
                            }
                            // In NumericAlpha everything after the first letter joins p2, digits
                            // included, so "12A3" gives p1 "12" and p2 "A3".
                            if (template.Type == CatalogType.NumericAlpha) {
                                p2 += c;
                            }
                            // A digit after the letters starts the third part, so "12AB5" gives p1
                            // "12", p2 "AB", p3 "5".
                            if (template.Type == CatalogType.NumericAlphaNumeric) {
                                phase = 3;
                                p3 += c;
                            }

                        }
                        else {
                            // In AlphaNumericAlpha digits after the closing letters still go to
                            // p3.
                            if (template.Type == CatalogType.AlphaNumericAlpha) {
                                p3 += c;
                            }
                            if (template.Type == CatalogType.NumericAlphaNumeric) {
                                p3 += c;
                            }
                        }

                    }
                    else /* alpha*/  {



                        // Templates that start with letters collect them in p1; NumericAlpha and
                        // NumericAlphaNumeric move to phase 2 on their first letter.
                        if (phase == 1) {
                            if (template.Type == CatalogType.AlphaNumeric) {
                                p1 += c;
                            }
                            if (template.Type == CatalogType.AlphaNumericAlpha) {
                                p1 += c;
                            }

                            // A Numeric template fails on its first letter.
                            if (template.Type == CatalogType.Numeric) {
                                lastResult = "Part one has to be numeric.";
                                return value;
                            }
                            if (template.Type == CatalogType.Alpha) {
                                p1 += c;
                            }
                            if (template.Type == CatalogType.NumericAlpha) {
                                phase = 2;
                                p2 += c;
                            }
                            if (template.Type == CatalogType.NumericAlphaNumeric) {
                                phase = 2;
                                p2 += c;
                            }


                        }
                        else if (phase == 2) {
                            // AlphaNumeric ends with its digit part, so a letter after those
                            // digits fails.
                            if (template.Type == CatalogType.AlphaNumeric) {
                                lastResult = "Part two has to be numeric.";
                                return value;
                            }
                            // The first letter after the digits opens the third part; from then on
                            // digits and letters both go to p3.
                            if (template.Type == CatalogType.AlphaNumericAlpha) {
                                phase = 3;
                                p3 += c;
                            }

                            if (template.Type == CatalogType.NumericAlpha) {
                                p2 += c;

                            }
                            if (template.Type == CatalogType.NumericAlphaNumeric) {
                                p2 += c;

                            }
                        }
                        else /* Phase 3*/ {
                            if ( template.Type == CatalogType.AlphaNumericAlpha) {
                                p3 += c;
                            }
                            // For NumericAlphaNumeric phase 3 is the closing digit part, so any
                            // letter there is rejected.
                            if (template.Type == CatalogType.NumericAlphaNumeric) {
                                lastResult = "Part three has to be alpha.";
                                return value;
                            }
                        }
                    }
                }

                // Each check overwrites lastResult, so when several parts are too long only the
                // last failing one is reported. Shorter parts pass and are padded below.
                switch (template.Type) {
                    case CatalogType.NumericAlphaNumeric:
                    case CatalogType.AlphaNumericAlpha:
                        if (p1.Length > template.Length1) {
                            lastResult = "Number part 1 can not exceed specified field length";
                        }
                        if (p2.Length > template.Length2) {
                            lastResult = "Letter part 2 can not exceed specified field length";
                        }
                        if (p3.Length > template.Length3) {
                            lastResult = "Number part 3 can not exceed specified field length";
                        }
                        break;
                    case CatalogType.AlphaNumeric:
                    case CatalogType.NumericAlpha:
                        if (p1.Length > template.Length1) {
                            lastResult = "Number part 1 can not exceed specified field length";
                        }
                        if (p2.Length > template.Length2) {
                            lastResult = "Letter part 2 can not exceed specified field length";
                        }
                        break;
                    case CatalogType.Numeric:
                    case CatalogType.Alpha:
                        if (p1.Length > template.Length1) {
                            lastResult = "Number part can not exceed specified field length";
                        }
                        break;
                }

                // Returning here leaves value unformatted and unmapped.
                if (lastResult.Length > 0) {
                    return value;
                }


                // Now ! that we have a working template and some parts, a valid string, generate the fenmenix number.
                switch (template.Type) {
                    // Digit parts are padded on the left so they sit right-aligned, letter parts
                    // on the right. With AlphaNumeric lengths 3 and 4, "AB12" becomes "AB " + "
                    // 12", giving "AB   12" before MapToDB.
                    case CatalogType.AlphaNumeric:
                        p1 = p1.PadRight(template.Length1, ' ');
                        p2 = p2.PadLeft(template.Length2, ' ');
                        break;
                    case CatalogType.AlphaNumericAlpha:
                        p1 = p1.PadRight(template.Length1, ' ');
                        p2 = p2.PadLeft(template.Length2, ' ');
                        p3 = p3.PadRight(template.Length3, ' ');
                        break;
                    case CatalogType.Numeric:
                        p1 = p1.PadLeft(template.Length1, ' ');
                        break;
                    case CatalogType.Alpha:
                        p1 = p1.PadRight(template.Length1, ' ');
                        break;
                    case CatalogType.NumericAlpha:
                        p1 = p1.PadLeft(template.Length1, ' ');
                        p2 = p2.PadRight(template.Length2, ' ');
                        break;
                    case CatalogType.NumericAlphaNumeric:
                        p1 = p1.PadLeft(template.Length1, ' ');
                        p2 = p2.PadRight(template.Length2, ' ');
                        p3 = p3.PadLeft(template.Length3, ' ');
                        break;
                }
                // Parts are joined without separators, so the field widths alone mark where each
                // part ends; unused parts are empty.
                formText = (p1 + p2 + p3);
            } catch (Exception e) {
                // Any exception in the block above is turned into a message, and the original
                // value is returned below.
                lastResult = "Problems generating fenmenix number, " + e.Message;
            }

            if (lastResult.Length > 0) {
                return value;
            }

            // Only a key that passed every check reaches MapToDB.
            return this.MapToDB(formText);

        }

        public string FormatAltCatalog(int catNumber, string inStr ) {

            // A blank alternate-catalogue entry returns an empty string without calling
            // ParseFenmenix, so lastResult is left as it was after the previous call.
            if (inStr.Trim().Length == 0) {
                return string.Empty;
            }


            // user is false, so alternate-catalogue entries are upper-cased before parsing.
            return FormatFenmenix( inStr, false );
        }

        public string FormatFenmenix(string inStr, bool user) {

            if (!user) {
                // Only entries that did not come from the user are forced to upper case; the
                // letter groups used for variety detection are matched in either case. User
                // entries keep their case.
                inStr = inStr.ToUpper();
            }
            // On failure ParseFenmenix returns its input, which is still passed through MapToDB,
            // so callers must rely on Error rather than on the returned text.
            return MapToDB( ParseFenmenix( inStr ));
        }

        /// <summary>
        /// Builds the plain layout that FormatFenmenix then maps; clearing lastResult first means
        /// each call reports only its own failure.
        /// </summary>
        string ParseFenmenix(string inStr) {
            lastResult = string.Empty;

            int i;
            // blanks first flags a non-digit in the SC check, then later means the key holds at
            // least one non-digit.
            bool blanks = false;

            // Does it match our implied user numbering for exceptions?
            if (inStr.StartsWith("SC")) {
                // A 15-character key beginning with case-sensitive "SC" whose characters from
                // index 5 on are all digits is returned unchanged; indexes 2 to 4 are not
                // examined.
                if (inStr.Length == FENMENIX_LEN) {

                    // Check positions past 4
                    for (i=5; i<FENMENIX_LEN; ++i ) {
                        if ((inStr[i] < '0') || (inStr[i] > '9')) {
                            blanks = true;
                        }
                    
                    }
                    if (!blanks) {
                        return inStr;
                    }
                    
                }
            }
            // Reset because the SC loop may have set it for a key that then falls through.
            blanks = false;

            // understand that FenmenixOutput needs a length of FENMENIX_LEN.
            // so we'll get the length of the string without blanks; this would include blanks within the string.

            // now strip off all our blanks, then we'll add them back.
            inStr = RemoveSpaces(inStr);

            // first verify that the characters are valid; if they're not then just return the original string.
            for (i = 0; i < inStr.Length; i++) {
                char c = inStr[i];
                // Validation runs after stripping, so on failure the returned string has already
                // lost its spaces.
                if (Alphabet.IndexOf(c) < 0) {
                    lastResult = inStr + " is invalid, non-fenmenix number character.";
                    return inStr;
                }
            }


            int slen = inStr.Length;

            // Both limits apply to the stripped length; spaces do not count toward FENMENIX_LEN.
            if ((slen > FENMENIX_LEN) || (slen == 0)) {
                lastResult = inStr + " is not a fenmenix number because it is too long or is empty.";
                return inStr;
            }

            StringBuilder FenmenixTemplate = new StringBuilder();

            // find out our criteria, 
            for (i = 0; i < slen; ++i) {
                // Each character becomes 'A' for a non-digit or '#' for a digit, so "AB12" gives
                // "AA##"; every layout decision below reads this pattern.
                if (!Char.IsDigit(inStr[i])) {
                    FenmenixTemplate.Append('A');
                    blanks = true;
                }
                else {
                    FenmenixTemplate.Append('#');
                }
            }

            string criteria = FenmenixTemplate.ToString();

            // A single letter is rejected; a single digit passes and becomes a main variety below.
            if (blanks && slen == 1) {
                lastResult = inStr + " is not valid, requires at least 2 characters beginning with a letter";
                return inStr;
            }

            // too many characters... should have been caught already.
            if (slen > 5 && !blanks) {
                lastResult = inStr + " only integer characters, at most 5 characters.";
                return inStr;
            }

            // handle duplexes.
            if (!blanks) {
                // An all-digit key of one to five characters becomes a main variety: "123" gives "
                // MAIN" + "  123" + " MAIN", fifteen characters.
                return " MAIN" + inStr.PadLeft(5, ' ') + " MAIN";
            }

            // Tests run from the longest letter prefix down to a single letter, so with a leading
            // letter one of the branches down to Handle_A returns, and the code after them sees
            // only keys that start with a digit.
            if (slen > 5) {
                if (criteria.Substring(0, 5).Equals("AAA##")) {
                    return FormatStamp( inStr, criteria, slen );
                }
            }

            if (slen > 4) {
                if (criteria.Substring(0, 5).Equals("AA#A#")) {
                    return Handle_AA_A_( inStr, criteria, slen );
                }
            }

            // The && short-circuits, so Substring(0, 4) runs only when slen is at least 4.
            if (slen > 3 && criteria.Substring(0, 4).Equals("AA#A")) {
                return Handle_AA_A( inStr, criteria, slen);
            }
            
            if (slen > 2) {
                if (criteria.Substring(0, 2).Equals("AA")) {
                    return FormatWithSeparators(inStr, criteria, slen);
                }
            }

            if (slen > 1) {
                if (criteria.Substring(0, 1).Equals("A")) {
                    return Handle_A(inStr, criteria, slen);
                }
            }

            // Determine duplex values regardless of languages setting
            string FENMENIX_LETTERS_1 = "abcdefg";
            // IndexOf searches each group for a whole substring, so a test matches only when the
            // letters form a consecutive run of one group, such as "ij" in "hijklm";
            // OrdinalIgnoreCase lets upper-case input match.
            string FENMENIX_LETTERS_2 = "hijklm";
            string FENMENIX_LETTERS_3 = "nopqrs";
            string FENMENIX_LETTERS_4 = "tuvwxyz";

            int letterIndex, letterIndex2, letterIndex3, letterIndex4;

            // Handle A##
            if (slen == 3) {
                // A three-character key reaches this with a leading digit, so this needs a
                // first-group letter in the middle and a digit last.
                letterIndex = FENMENIX_LETTERS_1.IndexOf(inStr.Substring(1, 1), StringComparison.OrdinalIgnoreCase);
                if (letterIndex >= 0) {
                    // A##, 1-6
                    if (criteria.Substring(2).Equals("#")) {
                        // a15, A15
                        if( inStr.Substring( 1, 1).Equals( "a", StringComparison.OrdinalIgnoreCase ) ) {
                            return " " + inStr.Substring(0, 2) + " " + inStr.Substring(2) + " MAIN";
                        }
                        else {
                            // Other first-group letters get '*' in place of the leading space, so
                            // "1B5" gives "*1B 5 MAIN" while "1A5" gives " 1A 5 MAIN".
                            return "*" + inStr.Substring(0, 2) + " " + inStr.Substring(2) + " MAIN";
                        }
                    }
                }
            }

            // Handle A#### A#A### A##A## A###A #A### ##A## ###A
            if (slen > 5) {
                letterIndex4 = FENMENIX_LETTERS_4.IndexOf(inStr.Substring(1, 4), StringComparison.OrdinalIgnoreCase);
                letterIndex3 = FENMENIX_LETTERS_3.IndexOf(inStr.Substring(2, 3), StringComparison.OrdinalIgnoreCase);
                letterIndex2 = FENMENIX_LETTERS_2.IndexOf(inStr.Substring(3, 2), StringComparison.OrdinalIgnoreCase);
                // && binds tighter than ||, so each run is paired with its own digit prefix: two
                // digits before three "nopqrs" letters, one digit before four "tuvwxyz" letters,
                // or three digits before two "hijklm" letters. "1TUVW23" matches the second case,
                // and head 5 gives "1TUVW" + "   23" + five spaces.
                if (letterIndex3 >= 0 && criteria.Substring(0, 2).Equals("##") ||
                    letterIndex4 >= 0 && criteria.Substring(0, 1).Equals("#") ||
                    letterIndex2 >= 0 && criteria.Substring(0, 3).Equals("###")) {

                    return Handle_SLen_Gt5(inStr, criteria, slen);
                }
            }

            // Handle A### A#A## A##A# #A### ##A##  ###A
            if( slen > 4) {
                letterIndex3 = FENMENIX_LETTERS_3.IndexOf(inStr.Substring(1,3), StringComparison.OrdinalIgnoreCase);
                letterIndex2 = FENMENIX_LETTERS_2.IndexOf(inStr.Substring(2,2), StringComparison.OrdinalIgnoreCase);
                // Two digits then two "hijklm" letters, or one digit then three "nopqrs" letters,
                // and the fifth character must also be a digit; the first four characters then
                // form the head.
                if ((letterIndex2 >= 0 && criteria.Substring(0, 2).Equals("##")) ||
                    (letterIndex3 >= 0 && criteria.Substring(0, 1).Equals("#"))) {

                    if (criteria.Substring(4, 1).Equals("#")) {

                        return Handle_SLen_Gt4(inStr, criteria, slen);
                    }
                }
            }

            // Handle A## A#A# #A## ##A# ###A
            if (slen > 3) {
                letterIndex2 = FENMENIX_LETTERS_2.IndexOf(inStr.Substring(1, 2), StringComparison.OrdinalIgnoreCase);
                letterIndex = FENMENIX_LETTERS_1.IndexOf(inStr.Substring(2, 1), StringComparison.OrdinalIgnoreCase);

                // Either two digits, a first-group letter at index 2 and a digit at index 3, or
                // one digit, two "hijklm" letters at indexes 1 and 2 and a digit at index 3.
                if (letterIndex >= 0 && (criteria.Substring(0, 2).Equals("##") && criteria.Substring(3, 1).Equals("#")) ||
                    ((letterIndex2 >= 0 && criteria.Substring(0, 1).Equals("#")) && criteria.Substring(3, 1).Equals("#"))) {
                    return FormatSegments(inStr, criteria, slen);
                }
            }

            // Handle A### A#### #A### ##A## ###A# ####A
            if (slen > 3) {
                // Needs a digit, a first-group letter, then another digit.
                letterIndex = FENMENIX_LETTERS_1.IndexOf(inStr.Substring(1, 1), StringComparison.OrdinalIgnoreCase);
                if (letterIndex >= 0) {
                    if (criteria.Substring(0, 1).Equals("#")) {
                        if (criteria.Substring(2, 1).Equals("#")) {
                            return FormatCode(inStr, criteria, slen);
                        }
                    }
                }
            }

            if (slen > 1) {
                // The first test already matches any key beginning with a digit, which every key
                // reaching this point does; head 0 then puts the leading digits in the second
                // block.
                if (criteria.StartsWith("#") || criteria.StartsWith("##") || criteria.StartsWith("###") || criteria.StartsWith("####") || criteria.StartsWith("#####")) {

                    return Handle_slen_Gt1( inStr, criteria, slen );
                }
            }

            lastResult = inStr + " is not valid, inconsistent duplex notation";
            return inStr;
        }

        // The helpers lay the key out as the other formatters do, in three five-character
        // blocks: the first head characters right-aligned, the run of digits after them
        // right-aligned, and the rest left-aligned.
        string Handle_AA_A_(string inStr, string criteria, int slen) { return FormatBlocks(inStr, criteria, 2); }
        string Handle_AA_A(string inStr, string criteria, int slen) { return FormatBlocks(inStr, criteria, 2); }
        string Handle_A(string inStr, string criteria, int slen) { return FormatBlocks(inStr, criteria, 1); }
        string Handle_SLen_Gt5(string inStr, string criteria, int slen) { return FormatBlocks(inStr, criteria, 5); }
        string Handle_SLen_Gt4(string inStr, string criteria, int slen) { return FormatBlocks(inStr, criteria, 4); }
        string Handle_slen_Gt1(string inStr, string criteria, int slen) { return FormatBlocks(inStr, criteria, 0); }

        /// <summary>
        /// digits counts only the run of '#' right after the head, so digits that follow a later
        /// letter stay in the third block. With head 1, "B12CD" (criteria "A##AA") gives "    B" +
        /// "   12" + "CD   ".
        /// </summary>
        string FormatBlocks(string inStr, string criteria, int head) {
            int digits = 0;
            // The length test comes first so the loop stops at the end of the string.
            while (head + digits < inStr.Length && criteria[head + digits] == '#') {
                ++digits;
            }
            int rest = inStr.Length - head - digits;
            // PadLeft and PadRight never truncate, so a block over five characters would push the
            // result past FENMENIX_LEN; such keys fail instead. The callers' heads are at most
            // five.
            if (digits > 5 || rest > 5) {
                lastResult = inStr + " is not valid, inconsistent duplex notation";
                return inStr;
            }
            // With head 0 the first block is five spaces.
            return inStr.Substring(0, head).PadLeft(5) + inStr.Substring(head, digits).PadLeft(5) + inStr.Substring(head + digits).PadRight(5);
        }
            
            

        /// <summary>
        /// Copies every character except SpaceChar, keeping their order.
        /// </summary>
        string RemoveSpaces(string inStr) {
            StringBuilder outStr = new StringBuilder();
            for (int i = 0; i < inStr.Length; i++) {
                if (inStr[i] != SpaceChar) {
                    outStr.Append(inStr[i]);
                }
            }
            return outStr.ToString();
        }

        public string MapToDB(string data) {
            // Both tables have the same length, pairing each plain character with a stored one.
            const string plainChars = " 0123456789AaBbCcDdEeFfGgHhIiJjKkLlMmNnOoPpQqRrSsTtUuVvWwXxYyZz_";
            const string storedChars = "!#$%&()*@^0123456789aABbCcDdEefFgGhHiIjJkKlLmMnNoOpPqQrRsStTuUvV";

            StringBuilder outStr = new StringBuilder();
            for (int i = 0; i < data.Length; i++) {
                // A character found in plainChars is replaced by the one at the same index in
                // storedChars; any other character is copied unchanged.
                int pos = plainChars.IndexOf(data[i]);
                outStr.Append(pos >= 0 ? storedChars[pos] : data[i]);
            }
            return outStr.ToString();
        }

    }
}
