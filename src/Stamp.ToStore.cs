/*
 * Serializes a Stamp into a DataStore as one flat, position-dependent record: a format tag, a
 * fixed run of master fields, optional tagged sections, and an "End" marker. The optional sections
 * hold custom fields, grades, first day covers, plate number coils, plate number blocks and
 * comments. Each section is written only when its collection or string is non-empty, as a tag, an
 * item count where it has a list, then each item's fields in a fixed order. Before anything is
 * written, a non-inventoried master has Modified, Custom and PriceMod reset, so calling ToStore
 * changes the object as well as the store. Nothing in the output is named, so the order of every
 * write is the format itself.
 */
#pragma warning disable 1591
using System;
using Embedded;
using Z = SyvoTo.Constants;

namespace SyvoTo
{
	public partial class Stamp
	{
        public void ToStore(ref DataStore store)
        {
            // The format tag is written ahead of all data, so the record always opens with this
            // string.
            store.WriteEString("6.0");
            // The reset runs before the writes, so any stamp that is not inventoried stores
            // Modified and Custom as false and PriceMod as 0. The change is also left on master
            // itself, not just in the stored copy.
            if (master.Inventoried == false)
            {
                master.Modified = false;
                master.Custom = false;
                master.PriceMod = 0;
            }
            // Fixed master block: every field is written unconditionally and in this exact order,
            // each with the Write method matching its type. Inserting, removing or reordering a
            // line, or switching which Write method a field uses, shifts every later value in the
            // record.
            store.WriteUString(master.AltCat1);
            store.WriteUString(master.AltCat2);
            store.WriteUString(master.AltCat3);
            store.WriteUString(master.AltCat4);
            store.WriteDecimal(master.ANPFDC);
            store.WriteDecimal(master.ANPGRD);
            store.WriteDecimal(master.ANPPNB);
            store.WriteDecimal(master.ANPPNC);
            store.WriteUString(master.Category);
            // This is the value after the reset above, so it is false whenever Inventoried is
            // false, whatever the caller had set.
            store.WriteBool(master.Custom);
            store.WriteEString(master.DenomColor);
            store.WriteEString(master.Description);
            store.WriteEString(master.DesignType);
            store.WriteEString(master.DOI);
            store.WriteDecimal(master.Extra1Value);
            store.WriteDecimal(master.Extra2Value);
            store.WriteDecimal(master.Extra3Value);
            store.WriteDecimal(master.Extra4Value);
            store.WriteUString(master.FDCImage);
            store.WriteDecimal(master.FDCValue);
            store.WriteEString(master.H2O);
            store.WriteDouble(master.Height);
            store.WriteUString(master.Image1);
            store.WriteUString(master.Image2);
            store.WriteUString(master.Image3);
            store.WriteUString(master.Image4);
            store.WriteBool(master.Inventoried);
            store.WriteUString(master.Location);
            store.WriteBool(master.LockPricing);
            store.WriteDecimal(master.LPMintValue);
            store.WriteDecimal(master.LPUsedValue);
            store.WriteBool(master.MainVariety);
            store.WriteUString(master.Minkus);
            store.WriteDecimal(master.MintValue);
            store.WriteShort(master.MNHReducer);
            store.WriteBool(master.Modified);
            store.WriteShort(master.NHPercent);
            store.WriteBool(master.NoNHV);
            store.WriteDecimal(master.NPPFDC);
            store.WriteDecimal(master.NPPGRD);
            store.WriteDecimal(master.NPPPNB);
            store.WriteDecimal(master.NPPPNC);
            store.WriteDecimal(master.NSPFDC);
            store.WriteDecimal(master.NSPGRD);
            store.WriteDecimal(master.NSPPNB);
            store.WriteDecimal(master.NSPPNC);
            store.WriteDecimal(master.NVFDC);
            store.WriteDecimal(master.NVGrades);
            store.WriteDecimal(master.NVPNB1);
            store.WriteDecimal(master.NVPNB2);
            store.WriteDecimal(master.NVPNBT);
            store.WriteDecimal(master.NVPNC1);
            store.WriteDecimal(master.NVPNC2);
            store.WriteDecimal(master.NVPNC3);
            store.WriteDecimal(master.NVPNCT);
            store.WriteDecimal(master.PBMintValue);
            store.WriteShort(master.PBSize);
            store.WriteDecimal(master.PBUsedValue);
            store.WriteEString(master.Perf);
            store.WriteInteger(master.QCFDC);
            store.WriteInteger(master.QCGrades);
            store.WriteInteger(master.QCPNB1);
            store.WriteInteger(master.QCPNB2);
            store.WriteInteger(master.QCPNBT);
            store.WriteInteger(master.QCPNC1);
            store.WriteInteger(master.QCPNC2);
            store.WriteInteger(master.QCPNC3);
            store.WriteInteger(master.QCPNCT);
            store.WriteInteger(master.QCPSL);
            store.WriteInteger(master.QCPWL);
            store.WriteLong(master.QtyIssued);
            store.WriteInteger(master.RCFDC);
            store.WriteInteger(master.RCGrades);
            store.WriteInteger(master.RCPNB);
            store.WriteInteger(master.RCPNC);
            store.WriteInteger(master.RCPSL);
            store.WriteInteger(master.RCPWL);
            store.WriteInteger(master.SCGrades);
            // Fenmenix and FenmenixMixed sit between SCGrades and SeqNum rather than in name
            // order; their position, not their name, is what the layout depends on.
            store.WriteUString(master.Fenmenix);
            store.WriteEString(master.FenmenixMixed);
            store.WriteInteger(master.SeqNum);
            store.WriteShort(master.SHSize);
            store.WriteDecimal(master.SHValue);
            store.WriteDateTime(master.UpdateTS);
            store.WriteDecimal(master.UsedValue);
            store.WriteUString(master.UserCat1);
            store.WriteUString(master.UserCat2);
            store.WriteUString(master.UserCat3);
            store.WriteUString(master.UserCat4);
            store.WriteDouble(master.Width);
            store.WriteUString(master.XRef);
            store.WriteEString(master.Year);

            // PriceMod follows Year outside the otherwise mostly alphabetical run. It is still
            // part of the fixed block, so it is always present, and it is 0 whenever Inventoried
            // was false.
            store.WriteInteger(master.PriceMod);

            //U4 - Custom fields
            if (customFields.Count > 0)
            {
                // Each optional section is a short tag string followed by an item count. An empty
                // collection writes neither the tag nor the count, so what follows is the next
                // section's tag or End.
                store.WriteEString("U4");
                store.WriteInteger(customFields.Count);
                for (int i = 0; i < customFields.Count; i++)
                {
                    // Each custom field starts with its type cast to a single byte, then its name
                    // and timestamp; that type then decides which value, if any, follows.
                    UDCustom cus = customFields[i];
                    store.WriteByte((byte)cus.Type);
                    store.WriteUString(cus.FieldName);
                    store.WriteDateTime(cus.UpdateTS);

                    // The value checks are separate ifs on the same type. A type that matches none
                    // of them writes nothing after the timestamp.
                    if (cus.Type == Constants.UserDataType.uBool)
                    {
                        store.WriteBool(cus.BoolValue);
                    }
                    // These five types all store their value in StringValue and share one UString
                    // write.
                    if ((cus.Type == Constants.UserDataType.uCat) ||
                    (cus.Type == Constants.UserDataType.uImage) ||
                    (cus.Type == Constants.UserDataType.uOctet) ||
                    (cus.Type == Constants.UserDataType.uUpper) ||
                    (cus.Type == Constants.UserDataType.uURL))
                    {
                        store.WriteUString(cus.StringValue);
                    }
                    if (cus.Type == Constants.UserDataType.uCurrency)
                    {
                        store.WriteDecimal(cus.CurValue);
                    }
                    if (cus.Type == Constants.UserDataType.uDate)
                    {
                        store.WriteDateTime(cus.DateValue);
                    }
                    if (cus.Type == Constants.UserDataType.uDouble)
                    {
                        store.WriteDouble(cus.DblValue);
                    }
                    // Integer custom values are written with WriteLong, whereas the fixed block's
                    // int fields use WriteInteger.
                    if (cus.Type == Constants.UserDataType.uInt)
                    {
                        store.WriteLong(cus.IntValue);
                    }
                }
            }

            //G1 - Grade information
            if (grades.Count > 0)
            {
                // For example, a stamp with two grades and no other extras writes the tag, the
                // master block and PriceMod, then "G1" and 2, then two 14-field grade records,
                // then "End".
                store.WriteEString("G1");
                store.WriteInteger(grades.Count);
                for (int i = 0; i < grades.Count; i++)
                {
                    // Fourteen fields per grade, ending with UpdateTS, UserValue and then
                    // Location.
                    GradeData g = grades[i];
                    store.WriteUString(g.Comments);
                    store.WriteEString(g.InternalName);
                    store.WriteDecimal(g.MarketValue);
                    store.WriteDecimal(g.NetValue);
                    store.WriteDateTime(g.PurchaseDate);
                    store.WriteDecimal(g.PurchasePrice);
                    store.WriteInteger(g.Quantity);
                    store.WriteDateTime(g.SellDate);
                    store.WriteDecimal(g.SellPrice);
                    store.WriteInteger(g.StampQty);
                    store.WriteShort(g.StampsPerGrade);
                    store.WriteDateTime(g.UpdateTS);
                    store.WriteDecimal(g.UserValue);
                    store.WriteUString(g.Location);
                }
            }

            //F2 - FDCs
            if (firstDayCovers.Count > 0)
            {
                // Each first day cover record has fifteen fields, with Image and Location appended
                // after UpdateTS.
                store.WriteEString("F2");
                store.WriteInteger(firstDayCovers.Count);
                for (int i = 0; i < firstDayCovers.Count; i++)
                {
                    FirstDayCover f = firstDayCovers[i];
                    store.WriteUString(f.Comments);
                    store.WriteUString(f.DayIssued);
                    store.WriteUString(f.Description);
                    store.WriteUString(f.FDCMaker);
                    store.WriteDecimal(f.FDCNet);
                    store.WriteUString(f.FDCNumber);
                    store.WriteDecimal(f.FDCValue);
                    store.WriteDateTime(f.PurchaseDate);
                    store.WriteDecimal(f.PurchasePrice);
                    store.WriteInteger(f.Quantity);
                    store.WriteDateTime(f.SellDate);
                    store.WriteDecimal(f.SellPrice);
                    store.WriteDateTime(f.UpdateTS);
                    store.WriteUString(f.Image);
                    store.WriteUString(f.Location);
                }
            }
            //PF - PNC strips of 1, 3 and 5
            if (plateNumberCoils.Count > 0)
            {
                // Each coil record groups its dates, prices, quantities and strip values in threes
                // for strips of 1, 3 and 5. Every group keeps that 1-3-5 order.
                store.WriteEString("PF");
                store.WriteInteger(plateNumberCoils.Count);
                for (int i = 0; i < plateNumberCoils.Count; i++)
                {
                    PlateNumberCoil p = plateNumberCoils[i];
                    store.WriteEString(p.Notes);
                    store.WriteEString(p.PlateNumber);
                    store.WriteDecimal(p.PNCNet);
                    store.WriteDateTime(p.PurchaseDate1);
                    store.WriteDateTime(p.PurchaseDate3);
                    store.WriteDateTime(p.PurchaseDate5);
                    store.WriteDecimal(p.PurchasePrice1);
                    store.WriteDecimal(p.PurchasePrice3);
                    store.WriteDecimal(p.PurchasePrice5);
                    store.WriteInteger(p.QStripOf1);
                    store.WriteInteger(p.QStripOf3);
                    store.WriteInteger(p.QStripOf5);
                    store.WriteDateTime(p.SellDate1);
                    store.WriteDateTime(p.SellDate3);
                    store.WriteDateTime(p.SellDate5);
                    store.WriteDecimal(p.SellPrice1);
                    store.WriteDecimal(p.SellPrice3);
                    store.WriteDecimal(p.SellPrice5);
                    // SID is written as a short, both here and in the plate number block records.
                    store.WriteShort(p.SID);
                    store.WriteDecimal(p.StripOf1);
                    store.WriteDecimal(p.StripOf3);
                    store.WriteDecimal(p.StripOf5);
                    store.WriteDateTime(p.UpdateTS);
                    store.WriteUString(p.UserNotes);
                    store.WriteUString(p.Image);
                    store.WriteUString(p.Location);
                }
            }

            //PB - PNB
            if (plateNumberBlocks.Count > 0)
            {
                // Block records pair each purchase and sell field as H then NH. Like the other
                // list sections, each record ends with Image and Location.
                store.WriteEString("PB");
                store.WriteInteger(plateNumberBlocks.Count);
                for (int i = 0; i < plateNumberBlocks.Count; i++)
                {
                    PlateNumberBlock p = plateNumberBlocks[i];
                    store.WriteEString(p.Notes);
                    store.WriteEString(p.PlateNumber);
                    store.WriteDecimal(p.PNBNet);
                    store.WriteDateTime(p.PurchaseDateH);
                    store.WriteDateTime(p.PurchaseDateNH);
                    store.WriteDecimal(p.PurchasePriceH);
                    store.WriteDecimal(p.PurchasePriceNH);
                    store.WriteDateTime(p.SellDateH);
                    store.WriteDateTime(p.SellDateNH);
                    store.WriteDecimal(p.SellPriceH);
                    store.WriteDecimal(p.SellPriceNH);
                    store.WriteShort(p.SID);
                    store.WriteDateTime(p.UpdateTS);
                    store.WriteUString(p.UserNotes);
                    store.WriteInteger(p.VFHQty);
                    store.WriteDecimal(p.VFHVal);
                    store.WriteInteger(p.VFNHQty);
                    store.WriteDecimal(p.VFNHVal);
                    store.WriteUString(p.Image);
                    store.WriteUString(p.Location);
                }
            }

            //C1 - Comments
            if (comments.Length > 0)
            {
                // Comments are one string rather than a list, so this section has a tag but no
                // count. It is skipped when the string is empty.
                store.WriteEString("C1");
                store.WriteUString(comments);
            }

            // End is written unconditionally and closes the record. A stamp with no optional
            // sections therefore produces just the format tag, the master block with PriceMod, and
            // End.
            store.WriteEString("End");
        }
	}
}
