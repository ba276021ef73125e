/*
 * Decides whether one stamp satisfies a single power-search criterion and records which catalog
 * fields produced the hit. MatchStampRows walks masterFields2, fieldMasks, gradeIndexes and
 * fieldIndexes in step by the same index, keeping only searchable fields whose mask shares a bit
 * with the caller's Fields value. The comparison is picked by pairing the field's data class with
 * the criterion's search type, and the field's table source decides where the value is read from:
 * a stamp property, a copied master record, a named custom value, or each row of a child table
 * fetched into a reused buffer. A hit ORs Fields into that field's fieldIndexes entry (keyword
 * hits excepted) and makes the method return true.
 */
using System;

namespace SyvoTo
{
	/// <summary><c>Searcher</c> searches the catalog, keeping track of the criteria.</summary>
	public partial class Searcher
	{
		private bool MatchStampRows(int Fields, Searcher.PowerLevel Level, Stamp St)
		{
			int I;
			Structures.MasterField MFD;
			// Buffer for one custom value, filled by St.GetCustom in whichever class branch
			// handles a UDCustom field.
			Stamp.UDCustom CUD = new Stamp.UDCustom();
			// FID has two roles: it first holds the field's mask from fieldMasks, and in the
			// UDCustom branches it is overwritten with the custom-value index returned by
			// FindCustom.
			int FID;

			// This starting value is never read, because the loop assigns FID from fieldMasks
			// before any use.
			FID = 0;
			// These row buffers are created once per call and refilled by ref for each row or
			// field, so the row loops below reuse the same objects instead of allocating per row.
			Stamp.FirstDayCover FD = new Stamp.FirstDayCover();
			Stamp.SellList PD = new Stamp.SellList();
			Stamp.BuyListEntry WD = new Stamp.BuyListEntry();
			Stamp.UDMaster UD = new Stamp.UDMaster();
			Stamp.GradeData GD = new Stamp.GradeData();
			Stamp.PlateNumberBlock NBD = new Stamp.PlateNumberBlock();
			Stamp.PlateNumberCoil NCD = new Stamp.PlateNumberCoil();
			// It starts false and is only ever set to
			// true, so a stamp with no selected or searchable fields returns false.
			bool anyMatch = false;
			for (I = 0; I < masterFields2.Count; I++)
			{
				MFD = masterFields2[I];
				// FID is reloaded from fieldMasks on every iteration, which also undoes any custom
				// index a previous iteration left in it.
				FID = fieldMasks[I];

				// skip this if field is unsearchable
				if (!MFD.IsSearchable)
					continue;

				// A field is tested only when its mask and Fields share a bit. For example, a mask
				// of 6 with Fields = 2 gives 6 & 2 = 2 and the field is tested; with Fields = 1 it
				// gives 0 and the field is skipped.
				if ((FID & Fields) == 0)
					continue;

				// Each of the five class blocks below pairs one field class with one search type,
				// so a text criterion only ever reaches String fields, a currency criterion
				// Decimal fields, and so on; a field whose class does not fit the criterion is
				// left untested.
				if (MFD.Class == Constants.FieldClass.String)
				{
					if (Level.Type == Searcher.PowerSearchType.AllText)
					{
						// Comments has no child rows, so the stamp's own comment text is evaluated
						// once rather than per row.
						if (MFD.Source == Constants.TableSource.Comments)
						{
							// gradeIndexes[I] holds the field's column as a number, and it is read
							// through the column enum of whichever table the source names; the
							// same cast pattern repeats in every branch below.
							Stamp.RsComments RSC = (Stamp.RsComments)gradeIndexes[I];
							// Only the Comments column of this source is searchable as text; any
							// other column ordinal here leaves the field unmatched.
							if (RSC == Stamp.RsComments.Comments)
							{
								if (Evaluate(Level.OpString, St.Comments, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
								{
									anyMatch = true;
									// The OR accumulates criterion bits per field. For example,
									// fieldIndexes[I] = 1 and Fields = 4 gives 5, and a second hit
									// with the same Fields leaves it at 5.
									fieldIndexes[I] |= Fields;
								}
							}
						}

						// First-day-cover data is a list of rows; the field matches when any one
						// row's selected column satisfies the criterion.
						if (MFD.Source == Constants.TableSource.FDC)
						{
							Stamp.FirstDayCoverColumn RSF = (Stamp.FirstDayCoverColumn)gradeIndexes[I];
							// A stamp with no cover rows runs the loop zero times, so the field
							// cannot match.
							for (var Y = 0; Y < St.TotalFDC; Y++)
							{
								// Fills the shared FD buffer with row Y before its columns are
								// compared.
								St.GetDenomination(ref FD, Y);
								// RSF holds exactly one column, so at most one of the column tests
								// below runs per row.
								if (RSF.Equals(Stamp.FirstDayCoverColumn.Comments))
								{
									if (Evaluate(Level.OpString, FD.Comments, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										// break leaves only the row loop, ending the scan at the
										// first matching row; the outer loop then carries on with
										// the remaining source tests for this field.
										break;
									}
								}
								if (RSF.Equals(Stamp.FirstDayCoverColumn.DayIssued))
								{
									if (Evaluate(Level.OpString, FD.DayIssued, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSF.Equals(Stamp.FirstDayCoverColumn.Location))
								{
									if (Evaluate(Level.OpString, FD.Location, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSF.Equals(Stamp.FirstDayCoverColumn.Description))
								{
									if (Evaluate(Level.OpString, FD.Description, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSF.Equals(Stamp.FirstDayCoverColumn.Image))
								{
									if (Evaluate(Level.OpString, FD.Image, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSF.Equals(Stamp.FirstDayCoverColumn.FDCMaker))
								{
									if (Evaluate(Level.OpString, FD.FDCMaker, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSF.Equals(Stamp.FirstDayCoverColumn.FDCNumber))
								{
									if (Evaluate(Level.OpString, FD.FDCNumber, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
							}
						}

						// Grade rows are scanned the same way as cover rows, with only their
						// Comments and Location columns searchable as text.
						if (MFD.Source == Constants.TableSource.GradeData)
						{
							Stamp.RsGradeData RSG = (Stamp.RsGradeData)gradeIndexes[I];
							for (var Y = 0; Y < St.TotalGrades; Y++)
							{
								// Refills the shared GD buffer with grade row Y.
								St.GetGrade(ref GD, Y);
								if (RSG.Equals(Stamp.RsGradeData.Comments))
								{
									if (Evaluate(Level.OpString, GD.Comments, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSG.Equals(Stamp.RsGradeData.Location))
								{
									if (Evaluate(Level.OpString, GD.Location, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
							}
						}

						// Sale-list rows; note that GetPSL takes the row index first and the
						// buffer second, the reverse of GetDenomination and GetGrade.
						if (MFD.Source == Constants.TableSource.PSL)
						{
							Stamp.SaleListingColumn RSP = (Stamp.SaleListingColumn)gradeIndexes[I];
							for (var Y = 0; Y < St.TotalPSL; Y++)
							{
								St.GetPSL(Y, ref PD);
								if (RSP.Equals(Stamp.SaleListingColumn.TypeToSell))
								{
									if (Evaluate(Level.OpString, PD.TypeToSell, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSP.Equals(Stamp.SaleListingColumn.Grade))
								{
									// Substring(1) throws on an empty string, so an empty grade is
									// never passed on and cannot match.
									if (PD.Grade.Length > 0)
									{
										// The first character of the grade is dropped and the
										// comparison is case-insensitive whatever
										// Level.CaseSensitive says. For example, a stored grade
										// "AB" is compared as "B".
										if (Evaluate(Level.OpString, PD.Grade.Substring(1), Level.StrValue1, Level.StrValue2, false))
										{
											anyMatch = true;
											fieldIndexes[I] |= Fields;
											break;
										}
									}
								}
							}
						}

						// Want-list rows mirror the sale-list branch: TypeToBuy is compared as
						// stored, and Grade loses its first character and is compared
						// case-insensitively.
						if (MFD.Source == Constants.TableSource.PWL)
						{
							Stamp.WantListingColumn RSW = (Stamp.WantListingColumn)gradeIndexes[I];
							for (var Y = 0; Y < St.TotalPWL; Y++)
							{
								// Like GetPSL, GetPWL takes the row index before the buffer.
								St.GetPWL(Y, ref WD);
								if (RSW.Equals(Stamp.WantListingColumn.TypeToBuy))
								{
									if (Evaluate(Level.OpString, WD.TypeToBuy, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSW.Equals(Stamp.WantListingColumn.Grade))
								{
									// Same empty-grade guard as in the sale-list branch, needed
									// for the same Substring(1) reason.
									if (WD.Grade.Length > 0)
									{
										if (Evaluate(Level.OpString, WD.Grade.Substring(1), Level.StrValue1, Level.StrValue2, false))
										{
											anyMatch = true;
											fieldIndexes[I] |= Fields;
											break;
										}
									}
								}
							}
						}

						// SDMaster values are read straight from St rather than from a copied
						// record or a row buffer.
						if (MFD.Source == Constants.TableSource.SDMaster)
						{
							Stamp.RsSDMaster RSS = (Stamp.RsSDMaster)gradeIndexes[I];
							// The stamp is switched to the Supplied mode so the image properties
							// below are read under it, and it is set back to User after the block,
							// whether or not anything matched and even when hasResults skips every
							// test.
							St.Mode = Stamp.AccessMode.Supplied;
							// When hasResults is set, the image columns of this source are not
							// searched at all.
							if (!hasResults)
							{
								// FDCImage and the four image slots are mutually exclusive here;
								// the slots are only examined in the else branch.
								if (RSS.Equals(Stamp.RsSDMaster.FDCImage))
								{
									if (Evaluate(Level.OpString, St.FDCImage, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
									}
								}
								else
								{
									if (RSS.Equals(Stamp.RsSDMaster.Image1))
									{
										if (Evaluate(Level.OpString, St.Image1, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
										{
											anyMatch = true;
											fieldIndexes[I] |= Fields;
										}
									}
									if (RSS.Equals(Stamp.RsSDMaster.Image2))
									{
										if (Evaluate(Level.OpString, St.Image2, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
										{
											anyMatch = true;
											fieldIndexes[I] |= Fields;
										}
									}
									if (RSS.Equals(Stamp.RsSDMaster.Image3))
									{
										if (Evaluate(Level.OpString, St.Image3, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
										{
											anyMatch = true;
											fieldIndexes[I] |= Fields;
										}
									}
									if (RSS.Equals(Stamp.RsSDMaster.Image4))
									{
										if (Evaluate(Level.OpString, St.Image4, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
										{
											anyMatch = true;
											fieldIndexes[I] |= Fields;
										}
									}
								}
							}
							St.Mode = Stamp.AccessMode.User;
						}

						// SpecialInfo offers two text columns, the special-info text and its
						// image, each read directly from St.
						if (MFD.Source == Constants.TableSource.SpecialInfo)
						{
							Stamp.RsSpecialInfo RSS = (Stamp.RsSpecialInfo)gradeIndexes[I];
							if (RSS.Equals(Stamp.RsSpecialInfo.Comment))
							{
								if (Evaluate(Level.OpString, St.SPIText, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
								{
									fieldIndexes[I] |= Fields;
									anyMatch = true;
									// continue moves on to the next master field, skipping the
									// Image test; RSS cannot equal both columns, so no result
									// changes.
									continue;
								}
							}
							if (RSS.Equals(Stamp.RsSpecialInfo.Image))
							{
								if (Evaluate(Level.OpString, St.SPIImage, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
								{
									fieldIndexes[I] |= Fields;
									anyMatch = true;
								}
							}
						}

						// Master-record text columns are compared against a fresh copy of the
						// stamp's master data.
						if (MFD.Source == Constants.TableSource.UDMaster)
						{
							Stamp.RsUDMaster RSU = (Stamp.RsUDMaster)gradeIndexes[I];
							// The copy is made for each UDMaster field before its column is
							// checked, so UD always reflects St at this point in the loop.
							St.CopyStamp(ref UD);
							if (RSU.Equals(Stamp.RsUDMaster.Fenmenix))
							{
								// Catalog numbers are passed through fenmenixLib.Unformat before
								// comparing. The criterion text must therefore be written in the
								// unformatted form to match.
								if (Evaluate(Level.OpString, fenmenixLib.Unformat(UD.Fenmenix), Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
								{
									anyMatch = true;
									fieldIndexes[I] |= Fields;
									// continue ends work on this field at once; there are no row
									// loops in this branch, so it goes straight to the next master
									// field.
									continue;
								}
							}
							if (RSU.Equals(Stamp.RsUDMaster.UserCat1))
							{
								// An empty user catalog number is never passed to Evaluate, so it
								// cannot match; Fenmenix and Minkus have no such guard and are
								// evaluated even when empty.
								if (UD.UserCat1.Length > 0)
								{
									if (Evaluate(Level.OpString, fenmenixLib.Unformat(UD.UserCat1), Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										continue;
									}
								}
							}
							if (RSU.Equals(Stamp.RsUDMaster.UserCat2))
							{
								if (UD.UserCat2.Length > 0)
								{
									if (Evaluate(Level.OpString, fenmenixLib.Unformat(UD.UserCat2), Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										continue;
									}
								}
							}
							if (RSU.Equals(Stamp.RsUDMaster.UserCat3))
							{
								if (UD.UserCat3.Length > 0)
								{
									if (Evaluate(Level.OpString, fenmenixLib.Unformat(UD.UserCat3), Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										continue;
									}
								}
							}
							if (RSU.Equals(Stamp.RsUDMaster.UserCat4))
							{
								if (UD.UserCat4.Length > 0)
								{
									if (Evaluate(Level.OpString, fenmenixLib.Unformat(UD.UserCat4), Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										continue;
									}
								}
							}
							// Minkus is unformatted with the same fenmenixLib.Unformat call as the
							// other catalog numbers before it is compared.
							if (RSU.Equals(Stamp.RsUDMaster.Minkus))
							{
								if (Evaluate(Level.OpString, fenmenixLib.Unformat(UD.Minkus), Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
								{
									anyMatch = true;
									fieldIndexes[I] |= Fields;
									continue;
								}
							}
							// Category and the text columns after it are compared as stored,
							// without any unformatting.
							if (RSU.Equals(Stamp.RsUDMaster.Category))
							{
								if (Evaluate(Level.OpString, UD.Category, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
								{
									anyMatch = true;
									fieldIndexes[I] |= Fields;
									continue;
								}
							}
							if (RSU.Equals(Stamp.RsUDMaster.DenomColor))
							{
								if (Evaluate(Level.OpString, UD.DenomColor, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
								{
									anyMatch = true;
									fieldIndexes[I] |= Fields;
									continue;
								}
							}
							// Description is tested on the description text and then on every
							// keyword. The tests are not exclusive: a keyword hit sets anyMatch
							// without setting the field's bit in fieldIndexes.
							if (RSU.Equals(Stamp.RsUDMaster.Description))
							{
								if (Evaluate(Level.OpString, UD.Description, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
								{
									anyMatch = true;
									fieldIndexes[I] |= Fields;
								}

								// Every keyword is evaluated with no break and always
								// case-insensitively, so Level.CaseSensitive has no effect on
								// keyword hits.
								for (var Y = 0; Y < St.TotalKeywords; Y++)
								{
									if (Evaluate(Level.OpString, St.GetKeyword(Y), Level.StrValue1, Level.StrValue2, false))
									{
										anyMatch = true;
									}
								}
							}
							else
							{
								// RSU holds only one column, so this else nesting does not change
								// which single test runs; it only skips comparisons that could not
								// apply.
								if (RSU.Equals(Stamp.RsUDMaster.DesignType))
								{
									if (Evaluate(Level.OpString, UD.DesignType, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										continue;
									}
								}
								// DOI is matched here as text through the string Evaluate, not as
								// a date.
								if (RSU.Equals(Stamp.RsUDMaster.DOI))
								{
									if (Evaluate(Level.OpString, UD.DOI, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
									}
								}
								else
								{
									if (RSU.Equals(Stamp.RsUDMaster.FDCImage))
									{
										// Like the SDMaster images, master-record image columns
										// are skipped entirely when hasResults is set.
										if (!hasResults)
										{
											if (Evaluate(Level.OpString, UD.FDCImage, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
											{
												anyMatch = true;
												fieldIndexes[I] |= Fields;
												continue;
											}
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.H2O))
									{
										if (Evaluate(Level.OpString, UD.H2O, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
										{
											anyMatch = true;
											fieldIndexes[I] |= Fields;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.Image1))
									{
										if (!hasResults)
										{
											if (Evaluate(Level.OpString, UD.Image1, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
											{
												anyMatch = true;
												fieldIndexes[I] |= Fields;
												continue;
											}
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.Image2))
									{
										if (!hasResults)
										{
											if (Evaluate(Level.OpString, UD.Image2, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
											{
												anyMatch = true;
												fieldIndexes[I] |= Fields;
												continue;
											}
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.Image3))
									{
										if (!hasResults)
										{
											if (Evaluate(Level.OpString, UD.Image3, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
											{
												anyMatch = true;
												fieldIndexes[I] |= Fields;
												continue;
											}
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.Image4))
									{
										if (!hasResults)
										{
											if (Evaluate(Level.OpString, UD.Image4, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
											{
												anyMatch = true;
												fieldIndexes[I] |= Fields;
												continue;
											}
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.Location))
									{
										if (Evaluate(Level.OpString, UD.Location, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
										{
											anyMatch = true;
											fieldIndexes[I] |= Fields;
											continue;
										}
									}
									// Perf ends the chain: only when the column is not Perf are
									// XRef and Year tried.
									if (RSU.Equals(Stamp.RsUDMaster.Perf))
									{
										if (Evaluate(Level.OpString, UD.Perf, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
										{
											anyMatch = true;
											fieldIndexes[I] |= Fields;
										}
									}
									else
									{
										if (RSU.Equals(Stamp.RsUDMaster.XRef))
										{
											if (Evaluate(Level.OpString, UD.XRef, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
											{
												anyMatch = true;
												fieldIndexes[I] |= Fields;
												continue;
											}
										}
										if (RSU.Equals(Stamp.RsUDMaster.Year))
										{
											// Year is also compared as text in this branch.
											if (Evaluate(Level.OpString, UD.Year, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
											{
												anyMatch = true;
												fieldIndexes[I] |= Fields;
											}
										}
									}
								}
							}
						}

						// Plate-number-block rows are scanned like cover rows, breaking on the
						// first row whose selected column matches.
						if (MFD.Source == Constants.TableSource.UDPNB)
						{
							Stamp.PlateNumberBColumn RSN = (Stamp.PlateNumberBColumn)gradeIndexes[I];
							for (var Y = 0; Y < St.TotalPNB; Y++)
							{
								// GetPNB follows the buffer-then-index argument order of
								// GetDenomination.
								St.GetPNB(ref NBD, Y);
								if (RSN.Equals(Stamp.PlateNumberBColumn.Notes))
								{
									if (Evaluate(Level.OpString, NBD.Notes, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSN.Equals(Stamp.PlateNumberBColumn.PlateNumber))
								{
									if (Evaluate(Level.OpString, NBD.PlateNumber, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSN.Equals(Stamp.PlateNumberBColumn.Location))
								{
									if (Evaluate(Level.OpString, NBD.Location, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSN.Equals(Stamp.PlateNumberBColumn.UserNotes))
								{
									if (Evaluate(Level.OpString, NBD.UserNotes, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSN.Equals(Stamp.PlateNumberBColumn.Image))
								{
									if (Evaluate(Level.OpString, NBD.Image, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
							}
						}

						// Plate-number-coil rows work the same way, with the same text columns
						// plus UserNotes.
						if (MFD.Source == Constants.TableSource.UDPNC)
						{
							Stamp.PlateNumberCColumn RSN = (Stamp.PlateNumberCColumn)gradeIndexes[I];
							for (var Y = 0; Y < St.TotalPNC; Y++)
							{
								St.GetPNC(ref NCD, Y);
								if (RSN.Equals(Stamp.PlateNumberCColumn.Notes))
								{
									if (Evaluate(Level.OpString, NCD.Notes, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSN.Equals(Stamp.PlateNumberCColumn.PlateNumber))
								{
									if (Evaluate(Level.OpString, NCD.PlateNumber, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSN.Equals(Stamp.PlateNumberCColumn.UserNotes))
								{
									if (Evaluate(Level.OpString, NCD.UserNotes, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSN.Equals(Stamp.PlateNumberCColumn.Location))
								{
									if (Evaluate(Level.OpString, NCD.Location, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
								if (RSN.Equals(Stamp.PlateNumberCColumn.Image))
								{
									if (Evaluate(Level.OpString, NCD.Image, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
									{
										anyMatch = true;
										fieldIndexes[I] |= Fields;
										break;
									}
								}
							}
						}

						// Custom fields are looked up by the master field's Name; a negative index
						// from FindCustom means the stamp has no value for it, and the field is
						// skipped.
						if (MFD.Source == Constants.TableSource.UDCustom)
						{
							// FID's mask value is no longer needed here, so it is reused for the
							// custom index; the next iteration reloads the mask.
							FID = St.FindCustom(MFD.Name);
							if (FID >= 0)
							{
								St.GetCustom(ref CUD, FID);
								// Only the custom value's string part is tested against a text
								// criterion.
								if (Evaluate(Level.OpString, CUD.StringValue, Level.StrValue1, Level.StrValue2, Level.CaseSensitive))
								{
									fieldIndexes[I] |= Fields;
									anyMatch = true;
								}
							}
						}
					}
				}

				// Currency criteria use OpCurrency with DecValue1 and DecValue2; how the two
				// bounds are combined is decided by that Evaluate overload.
				if (MFD.Class == Constants.FieldClass.Decimal)
				{
					if (Level.Type == Searcher.PowerSearchType.AllCurrency)
					{
						// The Comments source has no currency columns, so it is excluded before
						// any source test.
						if (MFD.Source != Constants.TableSource.Comments)
						{
							// Cover rows offer four currency columns; a field matches when any
							// row's selected value satisfies the criterion.
							if (MFD.Source == Constants.TableSource.FDC)
							{
								Stamp.FirstDayCoverColumn RSF = (Stamp.FirstDayCoverColumn)gradeIndexes[I];
								for (var Y = 0; Y < St.TotalFDC; Y++)
								{
									St.GetDenomination(ref FD, Y);
									if (RSF.Equals(Stamp.FirstDayCoverColumn.FDCValue))
									{
										if (Evaluate(Level.OpCurrency, FD.FDCValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
									if (RSF.Equals(Stamp.FirstDayCoverColumn.PurchasePrice))
									{
										if (Evaluate(Level.OpCurrency, FD.PurchasePrice, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
									if (RSF.Equals(Stamp.FirstDayCoverColumn.SellPrice))
									{
										if (Evaluate(Level.OpCurrency, FD.SellPrice, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
									if (RSF.Equals(Stamp.FirstDayCoverColumn.FDCNet))
									{
										if (Evaluate(Level.OpCurrency, FD.FDCNet, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
								}
							}

							// Grade rows offer five currency columns, scanned row by row with a
							// break on the first hit.
							if (MFD.Source == Constants.TableSource.GradeData)
							{
								Stamp.RsGradeData RSG = (Stamp.RsGradeData)gradeIndexes[I];
								for (var Y = 0; Y < St.TotalGrades; Y++)
								{
									St.GetGrade(ref GD, Y);
									if (RSG.Equals(Stamp.RsGradeData.MarketValue))
									{
										if (Evaluate(Level.OpCurrency, GD.MarketValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
									if (RSG.Equals(Stamp.RsGradeData.NetValue))
									{
										if (Evaluate(Level.OpCurrency, GD.NetValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
									if (RSG.Equals(Stamp.RsGradeData.PurchasePrice))
									{
										if (Evaluate(Level.OpCurrency, GD.PurchasePrice, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
									if (RSG.Equals(Stamp.RsGradeData.SellPrice))
									{
										if (Evaluate(Level.OpCurrency, GD.SellPrice, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
									if (RSG.Equals(Stamp.RsGradeData.UserValue))
									{
										if (Evaluate(Level.OpCurrency, GD.UserValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
								}
							}

							// Sale lists, want lists, SDMaster and SpecialInfo carry no currency
							// columns in this search, so only UDMaster, the two plate-number
							// tables and custom values get past this test.
							if (MFD.Source != Constants.TableSource.PSL && MFD.Source != Constants.TableSource.PWL && MFD.Source != Constants.TableSource.SDMaster && MFD.Source != Constants.TableSource.SpecialInfo)
							{
								if (MFD.Source == Constants.TableSource.UDMaster)
								{
									Stamp.RsUDMaster RSU = (Stamp.RsUDMaster)gradeIndexes[I];
									// The master record is copied again for this field, as in the
									// text branch, so its currency values are current.
									St.CopyStamp(ref UD);
									// Each master currency column is tested on its own; RSU
									// selects exactly one, and a hit continues straight to the
									// next master field.
									if (RSU.Equals(Stamp.RsUDMaster.FDCValue))
									{
										if (Evaluate(Level.OpCurrency, UD.FDCValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.LPMintValue))
									{
										if (Evaluate(Level.OpCurrency, UD.LPMintValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.LPUsedValue))
									{
										if (Evaluate(Level.OpCurrency, UD.LPUsedValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.MintValue))
									{
										if (Evaluate(Level.OpCurrency, UD.MintValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NVFDC))
									{
										if (Evaluate(Level.OpCurrency, UD.NVFDC, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NVGrades))
									{
										if (Evaluate(Level.OpCurrency, UD.NVGrades, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NVPNB1))
									{
										if (Evaluate(Level.OpCurrency, UD.NVPNB1, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NVPNB2))
									{
										if (Evaluate(Level.OpCurrency, UD.NVPNB2, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NVPNBT))
									{
										if (Evaluate(Level.OpCurrency, UD.NVPNBT, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NVPNC1))
									{
										if (Evaluate(Level.OpCurrency, UD.NVPNC1, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NVPNC2))
									{
										if (Evaluate(Level.OpCurrency, UD.NVPNC2, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NVPNC3))
									{
										if (Evaluate(Level.OpCurrency, UD.NVPNC3, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NVPNCT))
									{
										if (Evaluate(Level.OpCurrency, UD.NVPNCT, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NPPFDC))
									{
										if (Evaluate(Level.OpCurrency, UD.NPPFDC, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NPPGRD))
									{
										if (Evaluate(Level.OpCurrency, UD.NPPGRD, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NPPPNB))
									{
										if (Evaluate(Level.OpCurrency, UD.NPPPNB, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NPPPNC))
									{
										if (Evaluate(Level.OpCurrency, UD.NPPPNC, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NSPFDC))
									{
										if (Evaluate(Level.OpCurrency, UD.NSPFDC, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NSPGRD))
									{
										if (Evaluate(Level.OpCurrency, UD.NSPGRD, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NSPPNB))
									{
										if (Evaluate(Level.OpCurrency, UD.NSPPNB, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.NSPPNC))
									{
										if (Evaluate(Level.OpCurrency, UD.NSPPNC, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.ANPGRD))
									{
										if (Evaluate(Level.OpCurrency, UD.ANPGRD, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.ANPFDC))
									{
										if (Evaluate(Level.OpCurrency, UD.ANPFDC, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.ANPPNB))
									{
										if (Evaluate(Level.OpCurrency, UD.ANPPNB, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.ANPPNC))
									{
										if (Evaluate(Level.OpCurrency, UD.ANPPNC, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.PBMintValue))
									{
										if (Evaluate(Level.OpCurrency, UD.PBMintValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.PBUsedValue))
									{
										if (Evaluate(Level.OpCurrency, UD.PBUsedValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.Extra1Value))
									{
										if (Evaluate(Level.OpCurrency, UD.Extra1Value, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.Extra2Value))
									{
										if (Evaluate(Level.OpCurrency, UD.Extra2Value, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.Extra3Value))
									{
										if (Evaluate(Level.OpCurrency, UD.Extra3Value, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.Extra4Value))
									{
										if (Evaluate(Level.OpCurrency, UD.Extra4Value, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.SHValue))
									{
										if (Evaluate(Level.OpCurrency, UD.SHValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									// UsedValue is the last master currency column; if RSU names
									// none of them, the field falls through unmatched.
									if (RSU.Equals(Stamp.RsUDMaster.UsedValue))
									{
										if (Evaluate(Level.OpCurrency, UD.UsedValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
								}

								// Plate-number-block rows carry paired H and NH purchase, sell and
								// value columns plus a net value; each is selectable on its own.
								if (MFD.Source == Constants.TableSource.UDPNB)
								{
									Stamp.PlateNumberBColumn RSN = (Stamp.PlateNumberBColumn)gradeIndexes[I];
									for (var Y = 0; Y < St.TotalPNB; Y++)
									{
										St.GetPNB(ref NBD, Y);
										if (RSN.Equals(Stamp.PlateNumberBColumn.PurchasePriceH))
										{
											if (Evaluate(Level.OpCurrency, NBD.PurchasePriceH, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberBColumn.SellPriceH))
										{
											if (Evaluate(Level.OpCurrency, NBD.SellPriceH, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberBColumn.PurchasePriceNH))
										{
											if (Evaluate(Level.OpCurrency, NBD.PurchasePriceNH, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberBColumn.SellPriceNH))
										{
											if (Evaluate(Level.OpCurrency, NBD.SellPriceNH, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberBColumn.VFHVal))
										{
											if (Evaluate(Level.OpCurrency, NBD.VFHVal, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberBColumn.VFNHVal))
										{
											if (Evaluate(Level.OpCurrency, NBD.VFNHVal, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberBColumn.PNBNet))
										{
											if (Evaluate(Level.OpCurrency, NBD.PNBNet, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
									}
								}

								// Plate-number-coil rows carry prices and strip values in 1, 3 and
								// 5 variants plus a net value, each tested per row.
								if (MFD.Source == Constants.TableSource.UDPNC)
								{
									Stamp.PlateNumberCColumn RSN = (Stamp.PlateNumberCColumn)gradeIndexes[I];
									for (var Y = 0; Y < St.TotalPNC; Y++)
									{
										St.GetPNC(ref NCD, Y);
										if (RSN.Equals(Stamp.PlateNumberCColumn.PurchasePrice1))
										{
											if (Evaluate(Level.OpCurrency, NCD.PurchasePrice1, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.PurchasePrice3))
										{
											if (Evaluate(Level.OpCurrency, NCD.PurchasePrice3, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.PurchasePrice5))
										{
											if (Evaluate(Level.OpCurrency, NCD.PurchasePrice5, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.SellPrice1))
										{
											if (Evaluate(Level.OpCurrency, NCD.SellPrice1, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.SellPrice3))
										{
											if (Evaluate(Level.OpCurrency, NCD.SellPrice3, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.SellPrice5))
										{
											if (Evaluate(Level.OpCurrency, NCD.SellPrice5, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.StripOf1))
										{
											if (Evaluate(Level.OpCurrency, NCD.StripOf1, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.StripOf3))
										{
											if (Evaluate(Level.OpCurrency, NCD.StripOf3, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.StripOf5))
										{
											if (Evaluate(Level.OpCurrency, NCD.StripOf5, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.PNCNet))
										{
											if (Evaluate(Level.OpCurrency, NCD.PNCNet, Level.DecValue1, Level.DecValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
									}
								}

								// A custom field compares its currency part, CurValue, after the
								// same name lookup and negative-index skip as in the text branch.
								if (MFD.Source == Constants.TableSource.UDCustom)
								{
									FID = St.FindCustom(MFD.Name);
									if (FID >= 0)
									{
										St.GetCustom(ref CUD, FID);
										if (Evaluate(Level.OpCurrency, CUD.CurValue, Level.DecValue1, Level.DecValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
										}
									}
								}
							}
						}
					}
				}

				// Date criteria use OpDate with DatValue1 and DatValue2, and only Date-class
				// fields reach this block.
				if (MFD.Class == Constants.FieldClass.Date)
				{
					if (Level.Type == Searcher.PowerSearchType.AllDate)
					{
						if (MFD.Source != Constants.TableSource.Comments)
						{
							// Cover rows have two date columns, purchase and sell, tested per row
							// with a break on the first hit.
							if (MFD.Source == Constants.TableSource.FDC)
							{
								Stamp.FirstDayCoverColumn RSF = (Stamp.FirstDayCoverColumn)gradeIndexes[I];
								for (var Y = 0; Y < St.TotalFDC; Y++)
								{
									St.GetDenomination(ref FD, Y);
									if (RSF.Equals(Stamp.FirstDayCoverColumn.PurchaseDate))
									{
										if (Evaluate(Level.OpDate, FD.PurchaseDate, Level.DatValue1, Level.DatValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
									if (RSF.Equals(Stamp.FirstDayCoverColumn.SellDate))
									{
										if (Evaluate(Level.OpDate, FD.SellDate, Level.DatValue1, Level.DatValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
								}
							}

							// Grade rows offer the same purchase and sell date pair.
							if (MFD.Source == Constants.TableSource.GradeData)
							{
								Stamp.RsGradeData RSG = (Stamp.RsGradeData)gradeIndexes[I];
								for (var Y = 0; Y < St.TotalGrades; Y++)
								{
									St.GetGrade(ref GD, Y);
									if (RSG.Equals(Stamp.RsGradeData.PurchaseDate))
									{
										if (Evaluate(Level.OpDate, GD.PurchaseDate, Level.DatValue1, Level.DatValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
									if (RSG.Equals(Stamp.RsGradeData.SellDate))
									{
										if (Evaluate(Level.OpDate, GD.SellDate, Level.DatValue1, Level.DatValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
								}
							}

							// The same exclusion as the currency block: sale lists, want lists,
							// SDMaster and SpecialInfo have no date columns in this search.
							if (MFD.Source != Constants.TableSource.PSL && MFD.Source != Constants.TableSource.PWL && MFD.Source != Constants.TableSource.SDMaster && MFD.Source != Constants.TableSource.SpecialInfo)
							{
								if (MFD.Source == Constants.TableSource.UDMaster)
								{
									Stamp.RsUDMaster RSU = (Stamp.RsUDMaster)gradeIndexes[I];
									St.CopyStamp(ref UD);
									// UpdateTS is the only master-record column searchable by date
									// here; any other column leaves the field unmatched.
									if (RSU.Equals(Stamp.RsUDMaster.UpdateTS))
									{
										if (Evaluate(Level.OpDate, UD.UpdateTS, Level.DatValue1, Level.DatValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
										}
									}
								}

								// Plate-number-block rows have H and NH variants of purchase and
								// sell dates.
								if (MFD.Source == Constants.TableSource.UDPNB)
								{
									Stamp.PlateNumberBColumn RSN = (Stamp.PlateNumberBColumn)gradeIndexes[I];
									for (var Y = 0; Y < St.TotalPNB; Y++)
									{
										St.GetPNB(ref NBD, Y);
										if (RSN.Equals(Stamp.PlateNumberBColumn.PurchaseDateH))
										{
											if (Evaluate(Level.OpDate, NBD.PurchaseDateH, Level.DatValue1, Level.DatValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberBColumn.SellDateH))
										{
											if (Evaluate(Level.OpDate, NBD.SellDateH, Level.DatValue1, Level.DatValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberBColumn.PurchaseDateNH))
										{
											if (Evaluate(Level.OpDate, NBD.PurchaseDateNH, Level.DatValue1, Level.DatValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberBColumn.SellDateNH))
										{
											if (Evaluate(Level.OpDate, NBD.SellDateNH, Level.DatValue1, Level.DatValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
									}
								}

								// Plate-number-coil rows have purchase and sell dates in 1, 3 and
								// 5 variants.
								if (MFD.Source == Constants.TableSource.UDPNC)
								{
									Stamp.PlateNumberCColumn RSN = (Stamp.PlateNumberCColumn)gradeIndexes[I];
									for (var Y = 0; Y < St.TotalPNC; Y++)
									{
										St.GetPNC(ref NCD, Y);
										if (RSN.Equals(Stamp.PlateNumberCColumn.PurchaseDate1))
										{
											if (Evaluate(Level.OpDate, NCD.PurchaseDate1, Level.DatValue1, Level.DatValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.PurchaseDate3))
										{
											if (Evaluate(Level.OpDate, NCD.PurchaseDate3, Level.DatValue1, Level.DatValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.PurchaseDate5))
										{
											if (Evaluate(Level.OpDate, NCD.PurchaseDate5, Level.DatValue1, Level.DatValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.SellDate1))
										{
											if (Evaluate(Level.OpDate, NCD.SellDate1, Level.DatValue1, Level.DatValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.SellDate3))
										{
											if (Evaluate(Level.OpDate, NCD.SellDate3, Level.DatValue1, Level.DatValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.SellDate5))
										{
											if (Evaluate(Level.OpDate, NCD.SellDate5, Level.DatValue1, Level.DatValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
									}
								}

								// Custom fields compare their date part, DateValue.
								if (MFD.Source == Constants.TableSource.UDCustom)
								{
									FID = St.FindCustom(MFD.Name);
									if (FID >= 0)
									{
										St.GetCustom(ref CUD, FID);
										if (Evaluate(Level.OpDate, CUD.DateValue, Level.DatValue1, Level.DatValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
										}
									}
								}
							}
						}
					}
				}

				// Double-class fields are searched with the AllNumeric type, the same type as Int
				// fields below, so one numeric criterion is tried against both classes using
				// different operator and value pairs.
				if (MFD.Class == Constants.FieldClass.Double)
				{
					if (Level.Type == Searcher.PowerSearchType.AllNumeric)
					{
						if (MFD.Source != Constants.TableSource.Comments)
						{
							// The nested inequality tests leave only UDMaster, the plate-number
							// tables and UDCustom; of those, only UDMaster and UDCustom have
							// double columns handled here.
							if (MFD.Source != Constants.TableSource.FDC)
							{
								if (MFD.Source != Constants.TableSource.GradeData)
								{
									if (MFD.Source != Constants.TableSource.PSL)
									{
										if (MFD.Source != Constants.TableSource.PWL)
										{
											if (MFD.Source != Constants.TableSource.SDMaster)
											{
												if (MFD.Source != Constants.TableSource.SpecialInfo)
												{
													if (MFD.Source == Constants.TableSource.UDMaster)
													{
														Stamp.RsUDMaster RSU = (Stamp.RsUDMaster)gradeIndexes[I];
														// A fresh copy of the master record supplies Width
														// and Height.
														St.CopyStamp(ref UD);
														if (RSU.Equals(Stamp.RsUDMaster.Width))
														{
															if (Evaluate(Level.OpDouble, UD.Width, Level.DblValue1, Level.DblValue2))
															{
																fieldIndexes[I] |= Fields;
																anyMatch = true;
																// continue moves on after a Width hit; Height is not
																// tested for this field, which cannot change the
																// result since RSU names only one column.
																continue;
															}
														}
														if (RSU.Equals(Stamp.RsUDMaster.Height))
														{
															if (Evaluate(Level.OpDouble, UD.Height, Level.DblValue1, Level.DblValue2))
															{
																fieldIndexes[I] |= Fields;
																anyMatch = true;
															}
														}
													}

													// The first two inequalities are implied by the last
													// test, so this block runs exactly for UDCustom
													// fields.
													if (MFD.Source != Constants.TableSource.UDPNB && MFD.Source != Constants.TableSource.UDPNC && MFD.Source == Constants.TableSource.UDCustom)
													{
														FID = St.FindCustom(MFD.Name);
														if (FID >= 0)
														{
															St.GetCustom(ref CUD, FID);
															// The custom value's double part, DblValue, is
															// compared with DblValue1 and DblValue2.
															if (Evaluate(Level.OpDouble, CUD.DblValue, Level.DblValue1, Level.DblValue2))
															{
																fieldIndexes[I] |= Fields;
																anyMatch = true;
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				// Int-class fields use OpInteger with IntValue1 and IntValue2, under the same
				// AllNumeric search type as the Double block.
				if (MFD.Class == Constants.FieldClass.Int)
				{
					if (Level.Type == Searcher.PowerSearchType.AllNumeric)
					{
						if (MFD.Source != Constants.TableSource.Comments)
						{
							// Cover rows have one integer column, Quantity.
							if (MFD.Source == Constants.TableSource.FDC)
							{
								Stamp.FirstDayCoverColumn RSF = (Stamp.FirstDayCoverColumn)gradeIndexes[I];
								for (var Y = 0; Y < St.TotalFDC; Y++)
								{
									St.GetDenomination(ref FD, Y);
									if (RSF.Equals(Stamp.FirstDayCoverColumn.Quantity))
									{
										if (Evaluate(Level.OpInteger, FD.Quantity, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
								}
							}

							// Grade rows have three integer columns: Quantity, StampQty and
							// StampsPerGrade.
							if (MFD.Source == Constants.TableSource.GradeData)
							{
								Stamp.RsGradeData RSG = (Stamp.RsGradeData)gradeIndexes[I];
								for (var Y = 0; Y < St.TotalGrades; Y++)
								{
									St.GetGrade(ref GD, Y);
									if (RSG.Equals(Stamp.RsGradeData.Quantity))
									{
										if (Evaluate(Level.OpInteger, GD.Quantity, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
									if (RSG.Equals(Stamp.RsGradeData.StampQty))
									{
										if (Evaluate(Level.OpInteger, GD.StampQty, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
									if (RSG.Equals(Stamp.RsGradeData.StampsPerGrade))
									{
										if (Evaluate(Level.OpInteger, GD.StampsPerGrade, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
								}
							}

							// Sale-list rows expose SellQty as their only integer column.
							if (MFD.Source == Constants.TableSource.PSL)
							{
								Stamp.SaleListingColumn RSP = (Stamp.SaleListingColumn)gradeIndexes[I];
								for (var Y = 0; Y < St.TotalPSL; Y++)
								{
									St.GetPSL(Y, ref PD);
									if (RSP.Equals(Stamp.SaleListingColumn.SellQty))
									{
										if (Evaluate(Level.OpInteger, PD.SellQty, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
								}
							}

							// Want-list rows expose BuyQty as their only integer column.
							if (MFD.Source == Constants.TableSource.PWL)
							{
								Stamp.WantListingColumn RSW = (Stamp.WantListingColumn)gradeIndexes[I];
								for (var Y = 0; Y < St.TotalPWL; Y++)
								{
									St.GetPWL(Y, ref WD);
									if (RSW.Equals(Stamp.WantListingColumn.BuyQty))
									{
										if (Evaluate(Level.OpInteger, WD.BuyQty, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											break;
										}
									}
								}
							}

							// Only SDMaster and SpecialInfo are excluded here, because sale and
							// want lists were already handled above and have no more integer
							// columns.
							if (MFD.Source != Constants.TableSource.SDMaster && MFD.Source != Constants.TableSource.SpecialInfo)
							{
								if (MFD.Source == Constants.TableSource.UDMaster)
								{
									Stamp.RsUDMaster RSU = (Stamp.RsUDMaster)gradeIndexes[I];
									// The master record is copied again so its count and size
									// columns are current.
									St.CopyStamp(ref UD);
									if (RSU.Equals(Stamp.RsUDMaster.PBSize))
									{
										if (Evaluate(Level.OpInteger, UD.PBSize, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.QCFDC))
									{
										if (Evaluate(Level.OpInteger, UD.QCFDC, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.QCPNB1))
									{
										if (Evaluate(Level.OpInteger, UD.QCPNB1, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.QCPNB2))
									{
										if (Evaluate(Level.OpInteger, UD.QCPNB2, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.QCPNBT))
									{
										if (Evaluate(Level.OpInteger, UD.QCPNBT, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.QCPNC1))
									{
										if (Evaluate(Level.OpInteger, UD.QCPNC1, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.QCPNC2))
									{
										if (Evaluate(Level.OpInteger, UD.QCPNC2, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.QCPNC3))
									{
										if (Evaluate(Level.OpInteger, UD.QCPNC3, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.QCPNCT))
									{
										if (Evaluate(Level.OpInteger, UD.QCPNCT, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.QCPSL))
									{
										if (Evaluate(Level.OpInteger, UD.QCPSL, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.QCPWL))
									{
										if (Evaluate(Level.OpInteger, UD.QCPWL, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.QtyIssued))
									{
										if (Evaluate(Level.OpInteger, UD.QtyIssued, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.RCFDC))
									{
										if (Evaluate(Level.OpInteger, UD.RCFDC, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.RCGrades))
									{
										if (Evaluate(Level.OpInteger, UD.RCGrades, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.RCPNB))
									{
										if (Evaluate(Level.OpInteger, UD.RCPNB, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.RCPNC))
									{
										if (Evaluate(Level.OpInteger, UD.RCPNC, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.RCPSL))
									{
										if (Evaluate(Level.OpInteger, UD.RCPSL, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.RCPWL))
									{
										if (Evaluate(Level.OpInteger, UD.RCPWL, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.SCGrades))
									{
										if (Evaluate(Level.OpInteger, UD.SCGrades, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									if (RSU.Equals(Stamp.RsUDMaster.SHSize))
									{
										if (Evaluate(Level.OpInteger, UD.SHSize, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
											continue;
										}
									}
									// MNHReducer is the last master integer column, so no continue
									// is needed after its hit.
									if (RSU.Equals(Stamp.RsUDMaster.MNHReducer))
									{
										if (Evaluate(Level.OpInteger, UD.MNHReducer, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
										}
									}
								}

								// Plate-number-block rows have two integer quantities, VFHQty and
								// VFNHQty.
								if (MFD.Source == Constants.TableSource.UDPNB)
								{
									Stamp.PlateNumberBColumn RSN = (Stamp.PlateNumberBColumn)gradeIndexes[I];
									for (var Y = 0; Y < St.TotalPNB; Y++)
									{
										St.GetPNB(ref NBD, Y);
										if (RSN.Equals(Stamp.PlateNumberBColumn.VFHQty))
										{
											if (Evaluate(Level.OpInteger, NBD.VFHQty, Level.IntValue1, Level.IntValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberBColumn.VFNHQty))
										{
											if (Evaluate(Level.OpInteger, NBD.VFNHQty, Level.IntValue1, Level.IntValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
									}
								}

								// Plate-number-coil rows have strip quantities in 1, 3 and 5
								// variants.
								if (MFD.Source == Constants.TableSource.UDPNC)
								{
									Stamp.PlateNumberCColumn RSN = (Stamp.PlateNumberCColumn)gradeIndexes[I];
									for (var Y = 0; Y < St.TotalPNC; Y++)
									{
										St.GetPNC(ref NCD, Y);
										if (RSN.Equals(Stamp.PlateNumberCColumn.QStripOf1))
										{
											if (Evaluate(Level.OpInteger, NCD.QStripOf1, Level.IntValue1, Level.IntValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.QStripOf3))
										{
											if (Evaluate(Level.OpInteger, NCD.QStripOf3, Level.IntValue1, Level.IntValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
										if (RSN.Equals(Stamp.PlateNumberCColumn.QStripOf5))
										{
											if (Evaluate(Level.OpInteger, NCD.QStripOf5, Level.IntValue1, Level.IntValue2))
											{
												fieldIndexes[I] |= Fields;
												anyMatch = true;
												break;
											}
										}
									}
								}

								// Custom fields compare their integer part, IntValue, after the
								// usual name lookup.
								if (MFD.Source == Constants.TableSource.UDCustom)
								{
									FID = St.FindCustom(MFD.Name);
									if (FID >= 0)
									{
										St.GetCustom(ref CUD, FID);
										if (Evaluate(Level.OpInteger, CUD.IntValue, Level.IntValue1, Level.IntValue2))
										{
											fieldIndexes[I] |= Fields;
											anyMatch = true;
										}
									}
								}
							}
						}
					}
				}
			}

			// True when any selected field, or any keyword of a Description field, matched; the
			// per-field detail is left in fieldIndexes.
			return anyMatch;
		}
	}
}
