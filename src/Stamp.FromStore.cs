/*
 * Loads one stamp record from a DataStore by reading a stream of tagged sections until an end tag
 * appears. Each tag is a string that is looked up in a lazily built dictionary to get a section
 * number from 0 to 7. That number picks which block of fields to read: the master fields, custom
 * fields, grades, first day covers, plate number coils, plate number blocks, or comments. A store
 * whose Version is exactly 100 is read with ReadPString and without per-entry Location fields. Any
 * other version is read with ReadUString and reads a Location for every child entry. Child entries
 * copy Minkus and SeqNum from the master fields, so those must already hold this record's values
 * when a child section is read.
 */
using System;
using System.Collections.Generic;

namespace SyvoTo
{
    public partial class Stamp
    {
        /// <summary>
        /// Rebuilds this stamp's child lists and comments from the store's current read position,
        /// and overwrites master fields only when a master section tag is met. Every read advances
        /// through the store, so the field order in each section must match the order in which the
        /// record was written field for field. One missing or extra read shifts every later value
        /// and tag.
        /// </summary>
        public void FromStore(ref DataStore store)
        {
            // The five child lists and the comments are emptied before any section is read, but
            // master is not reset. If the stream has no master section, master keeps whatever
            // values it held before this call.
            this.plateNumberCoils.Clear();
            this.firstDayCovers.Clear();
            this.plateNumberBlocks.Clear();
            this.comments = string.Empty;
            this.customFields.Clear();
            this.grades.Clear();
            // This variable receives the section number from TryGetValue in the version 100 loop.
            // It is declared out here so the loop body can reuse it.
            int version100Section;
            // The first tag is read before the version branch. Both formats read their tags with
            // ReadEString, so this string is valid for either loop.
            string value = store.ReadEString();
            // Only a version of exactly 100 takes the older layout. Every other version, lower or
            // higher, falls through to the current layout below.
            if (store.Version == 100)
            {
                // The loop stops when the tag equals the end string from the string table, without
                // reading anything after it. That end string is also the key mapped to section 0
                // in the dictionary.
                while (!value.Equals(Embedded.StringTable.GetString(37068)))
                {
                    // Dictionary.TryGetValue throws on a null key, so only a non-null tag is
                    // looked up.
                    if (value != null)
                    {
                        // The tag-to-section table is built on first use and kept in a shared
                        // field. Later calls, for any stamp, reuse the same instance.
                        if (Embedded.LookupTables.Version100SectionByTag == null)
                        {
                            // The table has eight entries, mapping eight tag strings to the
                            // section numbers 0 through 7. The same tags and numbers are used for
                            // the current-format table below.
                            Dictionary<string, int> dictionary = new Dictionary<string, int>(8)
                            {
                                {
                                    Embedded.StringTable.GetString(37068), 
                                    0
                                },
                                {
                                    Embedded.StringTable.GetString(9895), 
                                    1
                                },
                                {
                                    Embedded.StringTable.GetString(10976), 
                                    2
                                },
                                {
                                    Embedded.StringTable.GetString(9332), 
                                    3
                                },
                                {
                                    Embedded.StringTable.GetString(11634), 
                                    4
                                },
                                {
                                    Embedded.StringTable.GetString(11434), 
                                    5
                                },
                                {
                                    Embedded.StringTable.GetString(11534), 
                                    6
                                },
                                {
                                    Embedded.StringTable.GetString(8496), 
                                    7
                                }
                            };
                            // Once stored, this dictionary stays in place, so later reads skip
                            // building it again.
                            Embedded.LookupTables.Version100SectionByTag = dictionary;
                        }
                        // A tag that is not in the table reads no payload. The next ReadEString
                        // then treats the following string in the store as the next tag.
                        if (Embedded.LookupTables.Version100SectionByTag.TryGetValue(value, out version100Section))
                        {
                            switch (version100Section)
                            {
                            // Section 0 is the end tag, and it leaves the method at once.
                            case 0:
                                return;
                            // Master section in the version 100 layout. Free-text fields such as
                            // the alternate categories, image paths, location, Minkus and XRef use
                            // ReadPString, while DenomColor, Description, Perf and Year use
                            // ReadEString. Each read must keep exactly this order and type to stay
                            // aligned with the stream.
                            case 1:
                                this.master.AltCat1 = store.ReadPString();
                                this.master.AltCat2 = store.ReadPString();
                                this.master.AltCat3 = store.ReadPString();
                                this.master.AltCat4 = store.ReadPString();
                                this.master.ANPFDC = store.ReadDecimal();
                                this.master.ANPGRD = store.ReadDecimal();
                                this.master.ANPPNB = store.ReadDecimal();
                                this.master.ANPPNC = store.ReadDecimal();
                                this.master.Category = store.ReadPString();
                                this.master.Custom = store.ReadBool();
                                this.master.DenomColor = store.ReadEString();
                                this.master.Description = store.ReadEString();
                                this.master.DesignType = store.ReadEString();
                                this.master.DOI = store.ReadEString();
                                this.master.Extra1Value = store.ReadDecimal();
                                this.master.Extra2Value = store.ReadDecimal();
                                this.master.Extra3Value = store.ReadDecimal();
                                this.master.Extra4Value = store.ReadDecimal();
                                this.master.FDCImage = store.ReadPString();
                                this.master.FDCValue = store.ReadDecimal();
                                this.master.H2O = store.ReadEString();
                                this.master.Height = store.ReadDouble();
                                this.master.Image1 = store.ReadPString();
                                this.master.Image2 = store.ReadPString();
                                this.master.Image3 = store.ReadPString();
                                this.master.Image4 = store.ReadPString();
                                this.master.Inventoried = store.ReadBool();
                                this.master.Location = store.ReadPString();
                                this.master.LockPricing = store.ReadBool();
                                this.master.LPMintValue = store.ReadDecimal();
                                this.master.LPUsedValue = store.ReadDecimal();
                                this.master.MainVariety = store.ReadBool();
                                this.master.Minkus = store.ReadPString();
                                this.master.MintValue = store.ReadDecimal();
                                // MNHReducer, NHPercent, PBSize and SHSize are read as shorts.
                                // Reading any of them with a wider type would consume extra bytes
                                // and misalign every field after it.
                                this.master.MNHReducer = store.ReadShort();
                                this.master.Modified = store.ReadBool();
                                this.master.NHPercent = store.ReadShort();
                                this.master.NoNHV = store.ReadBool();
                                this.master.NPPFDC = store.ReadDecimal();
                                this.master.NPPGRD = store.ReadDecimal();
                                this.master.NPPPNB = store.ReadDecimal();
                                this.master.NPPPNC = store.ReadDecimal();
                                this.master.NSPFDC = store.ReadDecimal();
                                this.master.NSPGRD = store.ReadDecimal();
                                this.master.NSPPNB = store.ReadDecimal();
                                this.master.NSPPNC = store.ReadDecimal();
                                this.master.NVFDC = store.ReadDecimal();
                                this.master.NVGrades = store.ReadDecimal();
                                this.master.NVPNB1 = store.ReadDecimal();
                                this.master.NVPNB2 = store.ReadDecimal();
                                this.master.NVPNBT = store.ReadDecimal();
                                this.master.NVPNC1 = store.ReadDecimal();
                                this.master.NVPNC2 = store.ReadDecimal();
                                this.master.NVPNC3 = store.ReadDecimal();
                                this.master.NVPNCT = store.ReadDecimal();
                                this.master.PBMintValue = store.ReadDecimal();
                                this.master.PBSize = store.ReadShort();
                                this.master.PBUsedValue = store.ReadDecimal();
                                this.master.Perf = store.ReadEString();
                                this.master.QCFDC = store.ReadInteger();
                                this.master.QCGrades = store.ReadInteger();
                                this.master.QCPNB1 = store.ReadInteger();
                                this.master.QCPNB2 = store.ReadInteger();
                                this.master.QCPNBT = store.ReadInteger();
                                this.master.QCPNC1 = store.ReadInteger();
                                this.master.QCPNC2 = store.ReadInteger();
                                this.master.QCPNC3 = store.ReadInteger();
                                this.master.QCPNCT = store.ReadInteger();
                                this.master.QCPSL = store.ReadInteger();
                                this.master.QCPWL = store.ReadInteger();
                                // QtyIssued is the only master field read with ReadLong. The
                                // surrounding count fields use ReadInteger.
                                this.master.QtyIssued = store.ReadLong();
                                this.master.RCFDC = store.ReadInteger();
                                this.master.RCGrades = store.ReadInteger();
                                this.master.RCPNB = store.ReadInteger();
                                this.master.RCPNC = store.ReadInteger();
                                this.master.RCPSL = store.ReadInteger();
                                this.master.RCPWL = store.ReadInteger();
                                this.master.SCGrades = store.ReadInteger();
                                this.master.Fenmenix = store.ReadPString();
                                this.master.FenmenixMixed = store.ReadEString();
                                // SeqNum and Minkus, read a few lines earlier, are the keys that
                                // every later child entry copies. This is why the master section
                                // has to come before the child sections in the stream.
                                this.master.SeqNum = store.ReadInteger();
                                this.master.SHSize = store.ReadShort();
                                this.master.SHValue = store.ReadDecimal();
                                this.master.UpdateTS = store.ReadDateTime();
                                this.master.UsedValue = store.ReadDecimal();
                                this.master.UserCat1 = store.ReadPString();
                                this.master.UserCat2 = store.ReadPString();
                                this.master.UserCat3 = store.ReadPString();
                                this.master.UserCat4 = store.ReadPString();
                                this.master.Width = store.ReadDouble();
                                this.master.XRef = store.ReadPString();
                                this.master.Year = store.ReadEString();
                                // PriceMod is the last master field. The next read after the break
                                // is the following section tag.
                                this.master.PriceMod = store.ReadInteger();
                                break;
                            // Custom field section: an integer count followed by that many
                            // entries. Each entry holds a type byte, a field name, a timestamp,
                            // and then a payload whose shape depends on the type.
                            case 2:
                            {
                                // A count of zero or less leaves the loop body unrun, so no
                                // entries are added. For example, a count of 3 adds entries at
                                // indexes 0, 1 and 2.
                                int entryCount = store.ReadInteger();
                                int i = 0;
                                while (i < entryCount)
                                {
                                    // A new entry is appended and then fetched back by index i.
                                    // The index matches the new entry only while the list held i
                                    // items before the Add, which the Clear at the top of the
                                    // method sets up.
                                    this.customFields.Add(new Stamp.UDCustom());
                                    Stamp.UDCustom udcustom = this.customFields[i];
                                    // The raw byte is cast straight to UserDataType. A byte value
                                    // that matches none of the branches below reads no payload.
                                    udcustom.Type = (Constants.UserDataType)store.ReadByte();
                                    udcustom.FieldName = store.ReadPString();
                                    udcustom.UpdateTS = store.ReadDateTime();
                                    // Every value slot is reset to a default first: false, zero,
                                    // NoDate, zero, zero, and empty. After that, only the slot
                                    // matching Type is overwritten.
                                    udcustom.BoolValue = false;
                                    udcustom.CurValue = 0.0m;
                                    udcustom.DateValue = Common.NoDate();
                                    udcustom.DblValue = 0.0;
                                    udcustom.IntValue = 0L;
                                    // The owning stamp's Minkus and SeqNum are copied from master
                                    // as it stands at this point in the stream.
                                    udcustom.Minkus = this.master.Minkus;
                                    udcustom.SeqNum = this.master.SeqNum;
                                    udcustom.StringValue = string.Empty;
                                    // At most one payload is read per entry, chosen by Type. For
                                    // example, a uDate entry reads one DateTime into DateValue and
                                    // leaves the other slots at their defaults.
                                    if (udcustom.Type == Constants.UserDataType.uBool)
                                    {
                                        udcustom.BoolValue = store.ReadBool();
                                    }
                                    // Four types share the string slot. uImage, uNone, uUpper and
                                    // uURL each read one string into StringValue.
                                    if (udcustom.Type == Constants.UserDataType.uImage ||
                                        udcustom.Type == Constants.UserDataType.uNone ||
                                        udcustom.Type == Constants.UserDataType.uUpper ||
                                        udcustom.Type == Constants.UserDataType.uURL)
                                    {
                                        udcustom.StringValue = store.ReadPString();
                                    }
                                    if (udcustom.Type == Constants.UserDataType.uCurrency)
                                    {
                                        udcustom.CurValue = store.ReadDecimal();
                                    }
                                    if (udcustom.Type == Constants.UserDataType.uDate)
                                    {
                                        udcustom.DateValue = store.ReadDateTime();
                                    }
                                    if (udcustom.Type == Constants.UserDataType.uDouble)
                                    {
                                        udcustom.DblValue = store.ReadDouble();
                                    }
                                    if (udcustom.Type == Constants.UserDataType.uInt)
                                    {
                                        udcustom.IntValue = store.ReadLong();
                                    }
                                    // The filled local is written back at index i. This way the
                                    // list holds the filled values whether the element type is a
                                    // struct or a class.
                                    this.customFields[i] = udcustom;
                                    i++;
                                }
                                break;
                            }
                            // Grade section: a count, then fixed-layout grade entries keyed to the
                            // current master Minkus and SeqNum.
                            case 3:
                            {
                                int entryCount = store.ReadInteger();
                                int i = 0;
                                while (i < entryCount)
                                {
                                    this.grades.Add(new Stamp.GradeData());
                                    Stamp.GradeData gradeData = this.grades[i];
                                    gradeData.Minkus = this.master.Minkus;
                                    gradeData.SeqNum = this.master.SeqNum;
                                    // Comments is read with ReadPString and InternalName with
                                    // ReadEString. This mix of string reads has to match what was
                                    // written.
                                    gradeData.Comments = store.ReadPString();
                                    gradeData.InternalName = store.ReadEString();
                                    gradeData.MarketValue = store.ReadDecimal();
                                    gradeData.NetValue = store.ReadDecimal();
                                    gradeData.PurchaseDate = store.ReadDateTime();
                                    gradeData.PurchasePrice = store.ReadDecimal();
                                    gradeData.Quantity = store.ReadInteger();
                                    gradeData.SellDate = store.ReadDateTime();
                                    gradeData.SellPrice = store.ReadDecimal();
                                    gradeData.StampQty = store.ReadInteger();
                                    // StampsPerGrade is a short. StampQty and Quantity just before
                                    // it are integers.
                                    gradeData.StampsPerGrade = store.ReadShort();
                                    gradeData.UpdateTS = store.ReadDateTime();
                                    gradeData.UserValue = store.ReadDecimal();
                                    // The version 100 grade layout has no location field, so
                                    // Location is set to empty rather than read from the store.
                                    gradeData.Location = string.Empty;
                                    this.grades[i] = gradeData;
                                    i++;
                                }
                                break;
                            }
                            // First day cover section: a count, then entries with text fields,
                            // values, purchase and sale data, a timestamp and an image path.
                            case 4:
                            {
                                int entryCount = store.ReadInteger();
                                int i = 0;
                                while (i < entryCount)
                                {
                                    this.firstDayCovers.Add(new Stamp.FirstDayCover());
                                    Stamp.FirstDayCover fdc = this.firstDayCovers[i];
                                    fdc.Minkus = this.master.Minkus;
                                    fdc.SeqNum = this.master.SeqNum;
                                    // Six free-text fields are read with ReadPString in this
                                    // layout. FDCNet and FDCValue fall between them as decimals.
                                    fdc.Comments = store.ReadPString();
                                    fdc.DayIssued = store.ReadPString();
                                    fdc.Description = store.ReadPString();
                                    fdc.FDCMaker = store.ReadPString();
                                    fdc.FDCNet = store.ReadDecimal();
                                    fdc.FDCNumber = store.ReadPString();
                                    fdc.FDCValue = store.ReadDecimal();
                                    fdc.PurchaseDate = store.ReadDateTime();
                                    fdc.PurchasePrice = store.ReadDecimal();
                                    fdc.Quantity = store.ReadInteger();
                                    fdc.SellDate = store.ReadDateTime();
                                    fdc.SellPrice = store.ReadDecimal();
                                    fdc.UpdateTS = store.ReadDateTime();
                                    fdc.Image = store.ReadPString();
                                    // As with grades, the version 100 cover entry carries no
                                    // location, so it is set to empty.
                                    fdc.Location = string.Empty;
                                    this.firstDayCovers[i] = fdc;
                                    i++;
                                }
                                break;
                            }
                            // Plate number coil section. Each entry holds notes and a plate
                            // number, then a net value, then parallel groups for strips of 1, 3
                            // and 5. The groups cover purchase dates, purchase prices, quantities,
                            // sell dates and sell prices, followed by the strip values.
                            case 5:
                            {
                                int entryCount = store.ReadInteger();
                                int i = 0;
                                while (i < entryCount)
                                {
                                    this.plateNumberCoils.Add(new Stamp.PlateNumberCoil());
                                    Stamp.PlateNumberCoil pnc = this.plateNumberCoils[i];
                                    pnc.Minkus = this.master.Minkus;
                                    pnc.SeqNum = this.master.SeqNum;
                                    // Notes and PlateNumber use ReadEString in both layouts, while
                                    // UserNotes and Image use the layout's own string read.
                                    pnc.Notes = store.ReadEString();
                                    pnc.PlateNumber = store.ReadEString();
                                    pnc.PNCNet = store.ReadDecimal();
                                    pnc.PurchaseDate1 = store.ReadDateTime();
                                    pnc.PurchaseDate3 = store.ReadDateTime();
                                    pnc.PurchaseDate5 = store.ReadDateTime();
                                    pnc.PurchasePrice1 = store.ReadDecimal();
                                    pnc.PurchasePrice3 = store.ReadDecimal();
                                    pnc.PurchasePrice5 = store.ReadDecimal();
                                    // QStripOf1, QStripOf3 and QStripOf5 are integer quantities.
                                    // They sit between the decimal purchase prices and the
                                    // DateTime sell dates.
                                    pnc.QStripOf1 = store.ReadInteger();
                                    pnc.QStripOf3 = store.ReadInteger();
                                    pnc.QStripOf5 = store.ReadInteger();
                                    pnc.SellDate1 = store.ReadDateTime();
                                    pnc.SellDate3 = store.ReadDateTime();
                                    pnc.SellDate5 = store.ReadDateTime();
                                    pnc.SellPrice1 = store.ReadDecimal();
                                    pnc.SellPrice3 = store.ReadDecimal();
                                    pnc.SellPrice5 = store.ReadDecimal();
                                    // SID is read as a short, between the sell prices and the
                                    // three decimal strip values.
                                    pnc.SID = store.ReadShort();
                                    pnc.StripOf1 = store.ReadDecimal();
                                    pnc.StripOf3 = store.ReadDecimal();
                                    pnc.StripOf5 = store.ReadDecimal();
                                    pnc.UpdateTS = store.ReadDateTime();
                                    pnc.UserNotes = store.ReadPString();
                                    pnc.Image = store.ReadPString();
                                    // The version 100 coil entry has no stored location, so it is
                                    // set to empty.
                                    pnc.Location = string.Empty;
                                    this.plateNumberCoils[i] = pnc;
                                    i++;
                                }
                                break;
                            }
                            // Plate number block section. Each entry reads its H and NH pairs of
                            // purchase date, purchase price, sell date and sell price, then SID,
                            // the timestamp and user notes.
                            case 6:
                            {
                                int entryCount = store.ReadInteger();
                                int i = 0;
                                while (i < entryCount)
                                {
                                    this.plateNumberBlocks.Add(new Stamp.PlateNumberBlock());
                                    Stamp.PlateNumberBlock pnb = this.plateNumberBlocks[i];
                                    pnb.Minkus = this.master.Minkus;
                                    pnb.SeqNum = this.master.SeqNum;
                                    pnb.Notes = store.ReadEString();
                                    pnb.PlateNumber = store.ReadEString();
                                    pnb.PNBNet = store.ReadDecimal();
                                    pnb.PurchaseDateH = store.ReadDateTime();
                                    pnb.PurchaseDateNH = store.ReadDateTime();
                                    pnb.PurchasePriceH = store.ReadDecimal();
                                    pnb.PurchasePriceNH = store.ReadDecimal();
                                    pnb.SellDateH = store.ReadDateTime();
                                    pnb.SellDateNH = store.ReadDateTime();
                                    pnb.SellPriceH = store.ReadDecimal();
                                    pnb.SellPriceNH = store.ReadDecimal();
                                    pnb.SID = store.ReadShort();
                                    pnb.UpdateTS = store.ReadDateTime();
                                    pnb.UserNotes = store.ReadPString();
                                    // The VF values come as quantity and value pairs, first for H
                                    // and then for NH: an integer followed by a decimal, twice.
                                    pnb.VFHQty = store.ReadInteger();
                                    pnb.VFHVal = store.ReadDecimal();
                                    pnb.VFNHQty = store.ReadInteger();
                                    pnb.VFNHVal = store.ReadDecimal();
                                    pnb.Image = store.ReadPString();
                                    // There is no location in the version 100 block entry, so it
                                    // is set to empty.
                                    pnb.Location = string.Empty;
                                    this.plateNumberBlocks[i] = pnb;
                                    i++;
                                }
                                break;
                            }
                            // The comments section is a single string. It replaces the comments
                            // that were cleared at the top of the method.
                            case 7:
                                this.comments = store.ReadPString();
                                break;
                            }
                        }
                    }
                    // The next tag is read after every section, including unknown tags, which read
                    // no payload. The while condition then tests this tag against the end string.
                    value = store.ReadEString();
                }
                // The version 100 path ends here, so the current-format loop below never runs for
                // it.
                return;
            }
            // Current-format loop. It has the same tag flow and end string as the version 100
            // loop, but different section layouts.
            while (!value.Equals(Embedded.StringTable.GetString(37068)))
            {
                if (value != null)
                {
                    // The current format keeps its own cached table, separate from the version 100
                    // one, built on first use with the same eight tag and number pairs.
                    if (Embedded.LookupTables.CurrentSectionByTag == null)
                    {
                        Dictionary<string, int> dictionary2 = new Dictionary<string, int>(8)
                        {
                            {
                                Embedded.StringTable.GetString(37068), 
                                0
                            },
                            {
                                Embedded.StringTable.GetString(9895), 
                                1
                            },
                            {
                                Embedded.StringTable.GetString(10976), 
                                2
                            },
                            {
                                Embedded.StringTable.GetString(9332), 
                                3
                            },
                            {
                                Embedded.StringTable.GetString(11634), 
                                4
                            },
                            {
                                Embedded.StringTable.GetString(11434), 
                                5
                            },
                            {
                                Embedded.StringTable.GetString(11534), 
                                6
                            },
                            {
                                Embedded.StringTable.GetString(8496), 
                                7
                            }
                        };
                        // The table is stored for reuse by later calls.
                        Embedded.LookupTables.CurrentSectionByTag = dictionary2;
                    }
                    int section;
                    // As in the older loop, a tag not in the table is skipped without reading any
                    // payload.
                    if (Embedded.LookupTables.CurrentSectionByTag.TryGetValue(value, out section))
                    {
                        // The section numbers mean the same as in the version 100 switch. Only the
                        // string reads and the trailing Location fields differ.
                        switch (section)
                        {
                        case 0:
                            return;
                        // Master section in the current layout. Every field that the version 100
                        // layout read with ReadPString is read here with ReadUString, while the
                        // ReadEString, numeric, bool and DateTime reads stay in the same places.
                        case 1:
                            this.master.AltCat1 = store.ReadUString();
                            this.master.AltCat2 = store.ReadUString();
                            this.master.AltCat3 = store.ReadUString();
                            this.master.AltCat4 = store.ReadUString();
                            this.master.ANPFDC = store.ReadDecimal();
                            this.master.ANPGRD = store.ReadDecimal();
                            this.master.ANPPNB = store.ReadDecimal();
                            this.master.ANPPNC = store.ReadDecimal();
                            this.master.Category = store.ReadUString();
                            this.master.Custom = store.ReadBool();
                            this.master.DenomColor = store.ReadEString();
                            this.master.Description = store.ReadEString();
                            this.master.DesignType = store.ReadEString();
                            this.master.DOI = store.ReadEString();
                            this.master.Extra1Value = store.ReadDecimal();
                            this.master.Extra2Value = store.ReadDecimal();
                            this.master.Extra3Value = store.ReadDecimal();
                            this.master.Extra4Value = store.ReadDecimal();
                            this.master.FDCImage = store.ReadUString();
                            this.master.FDCValue = store.ReadDecimal();
                            this.master.H2O = store.ReadEString();
                            this.master.Height = store.ReadDouble();
                            this.master.Image1 = store.ReadUString();
                            this.master.Image2 = store.ReadUString();
                            this.master.Image3 = store.ReadUString();
                            this.master.Image4 = store.ReadUString();
                            this.master.Inventoried = store.ReadBool();
                            this.master.Location = store.ReadUString();
                            this.master.LockPricing = store.ReadBool();
                            this.master.LPMintValue = store.ReadDecimal();
                            this.master.LPUsedValue = store.ReadDecimal();
                            this.master.MainVariety = store.ReadBool();
                            // Minkus is read here and SeqNum further down, and child entries read
                            // later copy both of them.
                            this.master.Minkus = store.ReadUString();
                            this.master.MintValue = store.ReadDecimal();
                            this.master.MNHReducer = store.ReadShort();
                            this.master.Modified = store.ReadBool();
                            this.master.NHPercent = store.ReadShort();
                            this.master.NoNHV = store.ReadBool();
                            this.master.NPPFDC = store.ReadDecimal();
                            this.master.NPPGRD = store.ReadDecimal();
                            this.master.NPPPNB = store.ReadDecimal();
                            this.master.NPPPNC = store.ReadDecimal();
                            this.master.NSPFDC = store.ReadDecimal();
                            this.master.NSPGRD = store.ReadDecimal();
                            this.master.NSPPNB = store.ReadDecimal();
                            this.master.NSPPNC = store.ReadDecimal();
                            this.master.NVFDC = store.ReadDecimal();
                            this.master.NVGrades = store.ReadDecimal();
                            this.master.NVPNB1 = store.ReadDecimal();
                            this.master.NVPNB2 = store.ReadDecimal();
                            this.master.NVPNBT = store.ReadDecimal();
                            this.master.NVPNC1 = store.ReadDecimal();
                            this.master.NVPNC2 = store.ReadDecimal();
                            this.master.NVPNC3 = store.ReadDecimal();
                            this.master.NVPNCT = store.ReadDecimal();
                            this.master.PBMintValue = store.ReadDecimal();
                            this.master.PBSize = store.ReadShort();
                            this.master.PBUsedValue = store.ReadDecimal();
                            this.master.Perf = store.ReadEString();
                            this.master.QCFDC = store.ReadInteger();
                            this.master.QCGrades = store.ReadInteger();
                            this.master.QCPNB1 = store.ReadInteger();
                            this.master.QCPNB2 = store.ReadInteger();
                            this.master.QCPNBT = store.ReadInteger();
                            this.master.QCPNC1 = store.ReadInteger();
                            this.master.QCPNC2 = store.ReadInteger();
                            this.master.QCPNC3 = store.ReadInteger();
                            this.master.QCPNCT = store.ReadInteger();
                            this.master.QCPSL = store.ReadInteger();
                            this.master.QCPWL = store.ReadInteger();
                            this.master.QtyIssued = store.ReadLong();
                            this.master.RCFDC = store.ReadInteger();
                            this.master.RCGrades = store.ReadInteger();
                            this.master.RCPNB = store.ReadInteger();
                            this.master.RCPNC = store.ReadInteger();
                            this.master.RCPSL = store.ReadInteger();
                            this.master.RCPWL = store.ReadInteger();
                            this.master.SCGrades = store.ReadInteger();
                            this.master.Fenmenix = store.ReadUString();
                            this.master.FenmenixMixed = store.ReadEString();
                            // SeqNum is an integer read between the Fenmenix strings and SHSize.
                            // It must be in place before any child section for the copied keys to
                            // match this record.
                            this.master.SeqNum = store.ReadInteger();
                            this.master.SHSize = store.ReadShort();
                            this.master.SHValue = store.ReadDecimal();
                            this.master.UpdateTS = store.ReadDateTime();
                            this.master.UsedValue = store.ReadDecimal();
                            this.master.UserCat1 = store.ReadUString();
                            this.master.UserCat2 = store.ReadUString();
                            this.master.UserCat3 = store.ReadUString();
                            this.master.UserCat4 = store.ReadUString();
                            this.master.Width = store.ReadDouble();
                            this.master.XRef = store.ReadUString();
                            this.master.Year = store.ReadEString();
                            this.master.PriceMod = store.ReadInteger();
                            break;
                        // Custom fields in the current layout. The structure matches the older
                        // one, but FieldName and string payloads use ReadUString.
                        case 2:
                        {
                            // The count is read as an integer, and each loop pass adds exactly one
                            // entry.
                            int entryCount = store.ReadInteger();
                            int i = 0;
                            while (i < entryCount)
                            {
                                this.customFields.Add(new Stamp.UDCustom());
                                Stamp.UDCustom udcustom2 = this.customFields[i];
                                // An unmatched type byte reads no payload and leaves every slot at
                                // its reset default.
                                udcustom2.Type = (Constants.UserDataType)store.ReadByte();
                                udcustom2.FieldName = store.ReadUString();
                                udcustom2.UpdateTS = store.ReadDateTime();
                                udcustom2.BoolValue = false;
                                udcustom2.CurValue = 0.0m;
                                udcustom2.DateValue = Common.NoDate();
                                udcustom2.DblValue = 0.0;
                                udcustom2.IntValue = 0L;
                                udcustom2.Minkus = this.master.Minkus;
                                udcustom2.SeqNum = this.master.SeqNum;
                                udcustom2.StringValue = string.Empty;
                                if (udcustom2.Type == Constants.UserDataType.uBool)
                                {
                                    udcustom2.BoolValue = store.ReadBool();
                                }
                                // The same four types fill StringValue, here read with
                                // ReadUString.
                                if (udcustom2.Type == Constants.UserDataType.uImage ||
                                    udcustom2.Type == Constants.UserDataType.uNone ||
                                    udcustom2.Type == Constants.UserDataType.uUpper ||
                                    udcustom2.Type == Constants.UserDataType.uURL)
                                {
                                    udcustom2.StringValue = store.ReadUString();
                                }
                                if (udcustom2.Type == Constants.UserDataType.uCurrency)
                                {
                                    udcustom2.CurValue = store.ReadDecimal();
                                }
                                if (udcustom2.Type == Constants.UserDataType.uDate)
                                {
                                    udcustom2.DateValue = store.ReadDateTime();
                                }
                                if (udcustom2.Type == Constants.UserDataType.uDouble)
                                {
                                    udcustom2.DblValue = store.ReadDouble();
                                }
                                if (udcustom2.Type == Constants.UserDataType.uInt)
                                {
                                    udcustom2.IntValue = store.ReadLong();
                                }
                                // The entry is written back to the slot it was fetched from.
                                this.customFields[i] = udcustom2;
                                i++;
                            }
                            break;
                        }
                        // Grade section in the current layout. It is the same as version 100
                        // except for the string reads and a trailing Location.
                        case 3:
                        {
                            int entryCount = store.ReadInteger();
                            int i = 0;
                            while (i < entryCount)
                            {
                                this.grades.Add(new Stamp.GradeData());
                                Stamp.GradeData gradeData2 = this.grades[i];
                                gradeData2.Minkus = this.master.Minkus;
                                gradeData2.SeqNum = this.master.SeqNum;
                                gradeData2.Comments = store.ReadUString();
                                gradeData2.InternalName = store.ReadEString();
                                gradeData2.MarketValue = store.ReadDecimal();
                                gradeData2.NetValue = store.ReadDecimal();
                                gradeData2.PurchaseDate = store.ReadDateTime();
                                gradeData2.PurchasePrice = store.ReadDecimal();
                                gradeData2.Quantity = store.ReadInteger();
                                gradeData2.SellDate = store.ReadDateTime();
                                gradeData2.SellPrice = store.ReadDecimal();
                                gradeData2.StampQty = store.ReadInteger();
                                gradeData2.StampsPerGrade = store.ReadShort();
                                gradeData2.UpdateTS = store.ReadDateTime();
                                gradeData2.UserValue = store.ReadDecimal();
                                // Location is read as the last field of each grade entry. It is
                                // the extra field that the version 100 layout filled with empty.
                                gradeData2.Location = store.ReadUString();
                                this.grades[i] = gradeData2;
                                i++;
                            }
                            break;
                        }
                        // First day cover section in the current layout, with ReadUString for the
                        // text fields.
                        case 4:
                        {
                            int entryCount = store.ReadInteger();
                            int i = 0;
                            while (i < entryCount)
                            {
                                this.firstDayCovers.Add(new Stamp.FirstDayCover());
                                Stamp.FirstDayCover fdc2 = this.firstDayCovers[i];
                                fdc2.Minkus = this.master.Minkus;
                                fdc2.SeqNum = this.master.SeqNum;
                                fdc2.Comments = store.ReadUString();
                                fdc2.DayIssued = store.ReadUString();
                                fdc2.Description = store.ReadUString();
                                fdc2.FDCMaker = store.ReadUString();
                                fdc2.FDCNet = store.ReadDecimal();
                                fdc2.FDCNumber = store.ReadUString();
                                fdc2.FDCValue = store.ReadDecimal();
                                fdc2.PurchaseDate = store.ReadDateTime();
                                fdc2.PurchasePrice = store.ReadDecimal();
                                fdc2.Quantity = store.ReadInteger();
                                fdc2.SellDate = store.ReadDateTime();
                                fdc2.SellPrice = store.ReadDecimal();
                                fdc2.UpdateTS = store.ReadDateTime();
                                fdc2.Image = store.ReadUString();
                                // Each cover entry ends with a stored Location read with
                                // ReadUString.
                                fdc2.Location = store.ReadUString();
                                this.firstDayCovers[i] = fdc2;
                                i++;
                            }
                            break;
                        }
                        // Plate number coil section in the current layout. The field order is
                        // unchanged, and UserNotes, Image and Location are read as UStrings.
                        case 5:
                        {
                            int entryCount = store.ReadInteger();
                            int i = 0;
                            while (i < entryCount)
                            {
                                this.plateNumberCoils.Add(new Stamp.PlateNumberCoil());
                                Stamp.PlateNumberCoil pnc2 = this.plateNumberCoils[i];
                                pnc2.Minkus = this.master.Minkus;
                                pnc2.SeqNum = this.master.SeqNum;
                                pnc2.Notes = store.ReadEString();
                                pnc2.PlateNumber = store.ReadEString();
                                pnc2.PNCNet = store.ReadDecimal();
                                pnc2.PurchaseDate1 = store.ReadDateTime();
                                pnc2.PurchaseDate3 = store.ReadDateTime();
                                pnc2.PurchaseDate5 = store.ReadDateTime();
                                pnc2.PurchasePrice1 = store.ReadDecimal();
                                pnc2.PurchasePrice3 = store.ReadDecimal();
                                pnc2.PurchasePrice5 = store.ReadDecimal();
                                pnc2.QStripOf1 = store.ReadInteger();
                                pnc2.QStripOf3 = store.ReadInteger();
                                pnc2.QStripOf5 = store.ReadInteger();
                                pnc2.SellDate1 = store.ReadDateTime();
                                pnc2.SellDate3 = store.ReadDateTime();
                                pnc2.SellDate5 = store.ReadDateTime();
                                pnc2.SellPrice1 = store.ReadDecimal();
                                pnc2.SellPrice3 = store.ReadDecimal();
                                pnc2.SellPrice5 = store.ReadDecimal();
                                pnc2.SID = store.ReadShort();
                                pnc2.StripOf1 = store.ReadDecimal();
                                pnc2.StripOf3 = store.ReadDecimal();
                                pnc2.StripOf5 = store.ReadDecimal();
                                pnc2.UpdateTS = store.ReadDateTime();
                                pnc2.UserNotes = store.ReadUString();
                                pnc2.Image = store.ReadUString();
                                // Location follows Image as the last field of each coil entry.
                                pnc2.Location = store.ReadUString();
                                this.plateNumberCoils[i] = pnc2;
                                i++;
                            }
                            break;
                        }
                        // Plate number block section in the current layout. The same H and NH
                        // field order is kept, and a Location is added after Image.
                        case 6:
                        {
                            int entryCount = store.ReadInteger();
                            int i = 0;
                            while (i < entryCount)
                            {
                                this.plateNumberBlocks.Add(new Stamp.PlateNumberBlock());
                                Stamp.PlateNumberBlock pnb2 = this.plateNumberBlocks[i];
                                pnb2.Minkus = this.master.Minkus;
                                pnb2.SeqNum = this.master.SeqNum;
                                pnb2.Notes = store.ReadEString();
                                pnb2.PlateNumber = store.ReadEString();
                                pnb2.PNBNet = store.ReadDecimal();
                                pnb2.PurchaseDateH = store.ReadDateTime();
                                pnb2.PurchaseDateNH = store.ReadDateTime();
                                pnb2.PurchasePriceH = store.ReadDecimal();
                                pnb2.PurchasePriceNH = store.ReadDecimal();
                                pnb2.SellDateH = store.ReadDateTime();
                                pnb2.SellDateNH = store.ReadDateTime();
                                pnb2.SellPriceH = store.ReadDecimal();
                                pnb2.SellPriceNH = store.ReadDecimal();
                                pnb2.SID = store.ReadShort();
                                pnb2.UpdateTS = store.ReadDateTime();
                                pnb2.UserNotes = store.ReadUString();
                                pnb2.VFHQty = store.ReadInteger();
                                pnb2.VFHVal = store.ReadDecimal();
                                pnb2.VFNHQty = store.ReadInteger();
                                pnb2.VFNHVal = store.ReadDecimal();
                                pnb2.Image = store.ReadUString();
                                // Location is the final read for each block entry.
                                pnb2.Location = store.ReadUString();
                                this.plateNumberBlocks[i] = pnb2;
                                i++;
                            }
                            break;
                        }
                        // The comments section in the current layout is a single UString.
                        case 7:
                            this.comments = store.ReadUString();
                            break;
                        }
                    }
                }
                // The following tag is read before the loop condition is checked again, exactly as
                // in the version 100 loop.
                value = store.ReadEString();
            }
        }
    }
}
