/*
 * Reads text entries (form, tag, tooltip, message, two flags and an image reference) either from a
 * tab-separated text file or from a DataStore over TEXTDATA.TXT, with the mode fixed by which
 * constructor is used. Callers call Open once, then ReadEntry repeatedly until it returns false,
 * then Close. Open and ReadEntry clear the error text on entry and, on any exception, release the
 * reader or store and record a prefixed message. A false return with HasError false therefore
 * means the data simply ended.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using SyvoTo;

namespace Embedded
{
    class PageLoader
    {

        /// <summary>
        /// Empty after a successful Open or ReadEntry and holds a prefixed message after a failure;
        /// it stays null until one of them runs.
        /// </summary>
        string errorText;
        string filePath;
        SyvoTo.DataStore dataStore;
        /// <summary>
        /// Set only in text mode, from a successful Open until Close or a failure, and null
        /// otherwise, which is what Open and ReadEntry test.
        /// </summary>
        StreamReader reader;
        /// <summary>
        /// Selects the branch taken in every method and is set only by the constructors.
        /// </summary>
        bool isTextFile;


        /// <summary>
        /// Sets up store mode: the store is built over TEXTDATA.TXT in folder and given the two
        /// texts through SetVec before anything is opened.
        /// </summary>
        public PageLoader(string folder, string keyText, string vectorText)
        {
            reader = null;
            isTextFile = false;

            filePath = System.IO.Path.Combine(folder, "TEXTDATA.TXT");
            dataStore = new DataStore(filePath, DataStore.StorageType.TextData);
            dataStore.SetVec(keyText, vectorText, false);
        }


        /// <summary>
        /// Sets up text mode over the given path; nothing is read until Open.
        /// </summary>
        public PageLoader(string filePath)
        {
            this.isTextFile = true;
            this.filePath = filePath;
            reader = null;
            dataStore = null;
        }


        public bool HasError
        {
            get { return errorText.Length > 0; }
        }


        public string ErrorMessage
        {
            get { return errorText; }
        }


        public bool Open()
        {
            errorText = string.Empty;

            bool success = false;

            try
            {
                if (isTextFile)
                {
                    // Refuses a second Open so an existing reader is not replaced without being
                    // closed.
                    if (reader != null)
                    {
                        throw new Exception("File is already open");
                    }
                    reader = new StreamReader(filePath, Encoding.GetEncoding(1252));
                }
                else
                {
                    if (dataStore.Opened)
                    {
                        throw new Exception("File is already open");
                    }
                    if (!dataStore.Open())
                    {
                        throw new Exception(dataStore.ErrorMessage);
                    }
                }

                // Only the text file has a preamble and header to check; the store branch needs
                // neither.
                if (isTextFile)
                {
                    string line;
                    // Walks the preamble: blank lines and lines starting with the table marker are
                    // skipped, the notice line ends the walk after one more line is consumed, and
                    // any other non-blank line fails the open.
                    while (reader.Peek() > 0)
                    {
                        line = reader.ReadLine();
                        if (line.Trim().Length != 0)
                        {
                            if (line.StartsWith("//Table created by E-Stamp2000"))
                            {
                                continue;
                            }
                            if (line.StartsWith("//IMPORTANT NOTICE"))
                            {
                                string text = reader.ReadLine();
                                break;
                            }
                            else
                            {
                                throw new Exception("Unable to read 'Text.dat' file");
                            }
                        }
                    }

                    // The next line must be the column header: at least seven tab fields whose
                    // first seven are the quoted names Form, Tag#, ToolTip, Message, Country
                    // Depend, Data Change and Image in that order, with extra columns allowed.
                    line = reader.ReadLine();
                    string[] fields;

                    fields = line.Split('\t');
                    if (fields.Length < 7)
                    {
                        throw new Exception("Invalid 'Text.dat' file");
                    }
                    if (!(((((((fields[0].Equals("\"Form\"")) && (fields[1].Equals("\"Tag#\""))) && (fields[2].Equals("\"ToolTip\""))) && (fields[3].Equals("\"Message\""))) && (fields[4].Equals("\"Country Depend\""))) && (fields[5].Equals("\"Data Change\""))) && fields[6].Equals("\"Image\"")))
                    {
                        throw new Exception("Invalid 'Text.dat' file");
                    }
                }

                success = true;
            }
            catch (Exception ex)
            {
                // In text mode, nulling the reader leaves the loader closed, so a later Open
                // starts over instead of hitting the already-open check.
                if (isTextFile)
                {
                    if (reader != null)
                    {
                        reader.Close();
                        reader.Dispose();
                        reader = null;
                    }
                }
                else
                {
                    dataStore.Close();
                }
                errorText = "Failed to open TEXTDATA.TXT: " + ex.Message;
            }
            return success;
        }


        /// <summary>
        /// Fills entry with the next record and returns true, or returns false at end of data
        /// (error text empty) or on failure (error text set, source released); ref lets the values
        /// land in the caller's variable.
        /// </summary>
        public bool ReadEntry(ref SyvoTo.Structures.TextData entry)
        {
            errorText = string.Empty;
            bool success = false;
            bool done;
            string line;
            string[] fields;
            int index;
            try
            {
                if (isTextFile)
                {
                    if (reader == null)
                    {
                        throw new Exception("File is not open");
                    }
                    do
                    {
                        if (isTextFile)
                        {
                            // A non-positive Peek ends the read with false and no error, even part
                            // way through skipping lines.
                            done = reader.Peek() <= 0;
                        }
                        else
                        {
                            done = dataStore.ReadInteger() == 0;
                        }
                        if (done)
                        {
                            return false;
                        }
                        if (isTextFile)
                        {
                            line = reader.ReadLine();
                        }
                        else
                        {
                            line = dataStore.ReadEString();
                        }
                        // Empty lines, lines starting with ';', whitespace-only lines, lines with
                        // fewer than six tab fields and lines with an empty first field leave done
                        // false, so the loop reads on; for example a line with five tabs has six
                        // fields and is taken, while one with four tabs is skipped.
                        if (line.Length != 0 && line[0] != ';')
                        {
                            if (line.Trim().Length != 0)
                            {
                                fields = line.Split('\t');
                                if (fields.Length >= 6)
                                {
                                    if (fields[0].Length > 0)
                                    {
                                        entry.Form = Common.RemoveQuotes(fields[0]);
                                        // A Tag that does not parse as an int throws, which closes
                                        // the reader and fails the call rather than skipping the
                                        // line.
                                        entry.Tag = int.Parse(Common.RemoveQuotes(fields[1]));
                                        entry.ToolTip = Common.RemoveQuotes(fields[2]);
                                        entry.Message = Common.RemoveQuotes(fields[3]);

                                        // Only a value of exactly "1" after RemoveQuotes sets the
                                        // flag; anything else, such as "Y" or "true", gives false.
                                        if (Common.RemoveQuotes(fields[4]).Equals("1"))
                                        {
                                            entry.Country = true;
                                        }
                                        else
                                        {
                                            entry.Country = false;
                                        }

                                        if (Common.RemoveQuotes(fields[5]).Equals("1"))
                                        {
                                            entry.DataChange = true;
                                        }
                                        else
                                        {
                                            entry.DataChange = false;
                                        }

                                        // UNKNOWN stays when there is no seventh field, when it is
                                        // empty, or when no name matches.
                                        entry.Image = GLYPHS.IRef.UNKNOWN;
                                        if (fields.Length > 6 && fields[6].Length > 0)
                                        {
                                            // Each name is matched case-insensitively against the
                                            // enum value names for 0 to TOTAL_IMAGES - 1. Values outside that
                                            // range are never looked up, and a number without a
                                            // named member only matches its own digits.
                                            for (index = 0; index < (int)GLYPHS.IRef.TOTAL_IMAGES; index++)
                                            {
                                                if (string.Compare(fields[6], ((GLYPHS.IRef)index).ToString(), true) == 0)
                                                {
                                                    entry.Image = (GLYPHS.IRef)index;
                                                    break;
                                                }
                                            }
                                        }

                                        //Successfully completed
                                        done = true;
                                    }
                                }
                            }
                        }
                    } while (!done);
                }
                else
                {
                    if (!dataStore.Opened)
                    {
                        throw new Exception("File is not open");
                    }
                    // Each store record is preceded by an integer; zero or less marks the end and
                    // returns false without error.
                    if (dataStore.ReadInteger() <= 0)
                    {
                        return false;
                    }
                    // Fields are read in this fixed order, so the store's layout must follow it;
                    // Image is the short cast straight to the enum.
                    entry.Form = dataStore.ReadEString();
                    entry.Tag = dataStore.ReadInteger();
                    entry.ToolTip = dataStore.ReadEString();
                    entry.Message = dataStore.ReadEString();
                    entry.Country = dataStore.ReadBool();
                    entry.DataChange = dataStore.ReadBool();
                    entry.Image = (GLYPHS.IRef)dataStore.ReadShort();
                }

                success = true;
            }
            catch (Exception ex)
            {
                if (isTextFile)
                {
                    if (reader != null)
                    {
                        reader.Close();
                        reader.Dispose();
                        reader = null;
                    }
                }
                else
                {
                    dataStore.Close();
                }
                errorText = "Failed to read TEXTDATA.TXT: " + ex.Message;
            }
            return success;
        }


        /// <summary>
        /// Releases whichever source the mode uses; in text mode a second call does nothing because
        /// the reader is already null.
        /// </summary>
        public void Close()
        {

            if (isTextFile)
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                    reader = null;
                }
            }
            else
            {
                dataStore.Close();
            }
        }
    }
}
