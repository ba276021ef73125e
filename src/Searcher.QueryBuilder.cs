using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Text;

namespace SyvoTo
{ 
    public partial class Searcher 
    {
        /// <summary>
        /// Holds each field a search uses once, keyed by name and table source, plus one entry per
        /// table.
        /// </summary>
#if REPEATED_MEMBERS // repeats the field that Searcher.cs holds; that copy is built
        private List<Structures.MasterField> masterFields; 
#endif

        /// <summary>
        /// Builds the condition text for one operator on the column in name. The condition text
        /// comes from fixed string table entries; only value is inserted, and only for the pattern
        /// operators.
        /// </summary>
        private string BuildExpression(Operator ope, string name, string value, string value2, bool isText)
        {
            // Text columns use name as it stands; other columns get the prefix entry 11794 before
            // name, so both branches must be kept in step when an operator changes.
            switch (ope)
            {
                // Name appears twice, once for each bound. The closing entries 11876 and 11842 are
                // shared with LessThanEqual, so editing them changes both operators.
                case Operator.Between:
                {
                    if (isText)
                    {
                        return name + Embedded.StringTable.GetString(11855) + name + Embedded.StringTable.GetString(11876);
                    }
                    else
                    {
                        return Embedded.StringTable.GetString(11794) + name + Embedded.StringTable.GetString(11807) + name + Embedded.StringTable.GetString(11842);
                    }
                }
                // Pattern operators pass the typed value through EscapeCharacters, with backslash
                // as the escape character, so its special characters match literally. The same
                // escape set, 11906, is used by every pattern operator.
                case Operator.Contains:
                {
                    if (isText)
                    { 
                        return name + Embedded.StringTable.GetString(11938) + Common.EscapeCharacters(value, Embedded.StringTable.GetString(11906), '\\') + Embedded.StringTable.GetString(11911);
                    }
                    else
                    {
                        return Embedded.StringTable.GetString(11794) + name + Embedded.StringTable.GetString(11887) + Common.EscapeCharacters(value, Embedded.StringTable.GetString(11906), '\\') + Embedded.StringTable.GetString(11911);
                    }
                }
                // Ignores isText and builds the same text for every column type, naming the column
                // twice.
                case Operator.Empty:
                {
                        return Embedded.StringTable.GetString(11955) + name + Embedded.StringTable.GetString(11960) + name + Embedded.StringTable.GetString(11993);
                }
                case Operator.EndsWith:
                {
                    if (isText)
                    {
                        return name + Embedded.StringTable.GetString(11938) + Common.EscapeCharacters(value, Embedded.StringTable.GetString(11906), '\\') + Embedded.StringTable.GetString(12006);
                    }
                    else
                    {
                        return Embedded.StringTable.GetString(11794) + name + Embedded.StringTable.GetString(11887) + Common.EscapeCharacters(value, Embedded.StringTable.GetString(11906), '\\') + Embedded.StringTable.GetString(12006);
                    }
                }
                case Operator.Equal:
                {
                    if (isText)
                    {
                        return name + Embedded.StringTable.GetString(12042);
                    }
                    else
                    {
                        return Embedded.StringTable.GetString(11794) + name + Embedded.StringTable.GetString(12031);
                    }
                }
                case Operator.GreaterThan:
                {
                    if (isText)
                    {
                        return name + Embedded.StringTable.GetString(12062);
                    }
                    else
                    {
                        return Embedded.StringTable.GetString(11794) + name + Embedded.StringTable.GetString(12051);
                    }
                }
                case Operator.GreaterThanEqual:
                {
                    if (isText)
                    {
                        return name + Embedded.StringTable.GetString(12084);
                    }
                    else
                    {
                        return Embedded.StringTable.GetString(11794) + name + Embedded.StringTable.GetString(12071);
                    }
                }
                case Operator.LessThan:
                {
                    if (isText)
                    {
                        return name + Embedded.StringTable.GetString(12106);
                    }
                    else
                    {
                        return Embedded.StringTable.GetString(11794) + name + Embedded.StringTable.GetString(12095);
                    }
                }
                // Shares entries 11876 and 11842 with the upper half of Between.
                case Operator.LessThanEqual:
                {
                    if (isText)
                    {
                        return name + Embedded.StringTable.GetString(11876);
                    }
                    else
                    {
                        return Embedded.StringTable.GetString(11794) + name + Embedded.StringTable.GetString(11842);
                    }
                }
                case Operator.NotContains:
                {
                    if (isText)
                    {
                        return name + Embedded.StringTable.GetString(12142) + Common.EscapeCharacters(value, Embedded.StringTable.GetString(11906), '\\') + Embedded.StringTable.GetString(11911);
                    }
                    else
                    {
                        return Embedded.StringTable.GetString(11794) + name + Embedded.StringTable.GetString(12115) + Common.EscapeCharacters(value, Embedded.StringTable.GetString(11906), '\\') + Embedded.StringTable.GetString(11911);
                    }
                }
                // Like Empty, ignores isText and names the column twice.
                case Operator.NotEmpty:
                {
                        return Embedded.StringTable.GetString(11955) + name + Embedded.StringTable.GetString(12167) + name + Embedded.StringTable.GetString(12208);
                }
                case Operator.NotEqual:
                {
                    if (isText)
                    {
                        return name + Embedded.StringTable.GetString(12234);
                    }
                    else
                    {
                        return Embedded.StringTable.GetString(11794) + name + Embedded.StringTable.GetString(12221);
                    }
                }
                case Operator.StartsWith:
                {
                    if (isText)
                    {
                        return name + Embedded.StringTable.GetString(12262) + Common.EscapeCharacters(value, Embedded.StringTable.GetString(11906), '\\') + Embedded.StringTable.GetString(11911);
                    }
                    else
                    {
                        return Embedded.StringTable.GetString(11794) + name + Embedded.StringTable.GetString(12245) + Common.EscapeCharacters(value, Embedded.StringTable.GetString(11906), '\\') + Embedded.StringTable.GetString(11911);
                    }
                }
                // An operator with no case yields an empty string, so callers must treat an empty
                // result as no condition.
                default:
                {
                    break;
                }
            }

            return string.Empty;
        }
    
        /// <summary>
        /// Adds mf unless an entry with the same name and the same source already exists. The name
        /// comparison is case-sensitive, and a null Name on mf throws.
        /// </summary>
        private void AddField(Structures.MasterField mf) 
        { 
            int index;

            // When no match is found, the loop leaves index equal to the old Count, which is the
            // slot the new entry takes.
            for (index = 0; index < masterFields.Count; index++)
            {
                Structures.MasterField mfi = masterFields[index];

                if (mf.Name.Equals(mfi.Name) && mf.Source == mfi.Source)
                    return;
            }

            // The element is read into a local, filled and stored back. If MasterField is a value
            // type, changing the local alone would not reach the list.
            this.masterFields.Add(new Structures.MasterField());

            Structures.MasterField mfLast = this.masterFields[index];

            Structures.Copy(ref mf, ref mfLast);

            this.masterFields[index] = mfLast;
        }

        /// <summary>
        /// Records that a table is used. Any existing entry with this source blocks the add,
        /// whatever its name, so one table adds at most one entry here.
        /// </summary>
        private void AddSource(Constants.TableSource tblsc) 
        {
            int index;

            for (index = 0; index < this.masterFields.Count; index++)
            {
                Structures.MasterField mfi = this.masterFields[index];

                if (tblsc == mfi.Source)
                    return;
            }

            // As in AddField, index now equals the position of the appended entry.
            this.masterFields.Add(new Structures.MasterField());

            Structures.MasterField mfLast = this.masterFields[index];

            // The entry gets the fixed name from entry 1011, not a real field name. A later
            // AddField for a field of this table still adds, because its name differs.
            mfLast.Name                 = Embedded.StringTable.GetString(1011);
            mfLast.Source               = tblsc;

            this.masterFields[index]    = mfLast;
        }
    } 
}
