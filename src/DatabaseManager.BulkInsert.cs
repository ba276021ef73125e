/*
 * Part of DatabaseManager that bulk-writes master records and supports field, reader and dataset
 * lookups. Each InsertMasterGrades overload turns every list item into a record from the shared
 * resultSet, fills it by fixed column ordinal and inserts it, then empties the caller's list. The
 * lookup helpers first check that the current direct, reader or dataset index is usable. They then
 * map a field name to an ordinal, a schema row or a type through schemaFields and the DB* helpers.
 * ExecuteTableCommand runs one text command against a named table, optionally inside a
 * transaction, and reports failure through lastError. RaiseIdle and RaiseCritical pass status to
 * the registered handlers and update isBusy from the outcome.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Data.SqlClient;

namespace SyvoTo
{
    public partial class DatabaseManager
	{
		#region Masters

		#region Bulk Write Masters

		/// <summary>
		/// Writes one row per UDMaster through resultSet, which must already be open on the
		/// matching table. Values are placed by column ordinal, so the order of the Set calls does
		/// not matter, but each ordinal must match the table layout. Text, date and money columns
		/// go through SetNullableString, SetNullableDateTime and ToSqlMoney. The other columns are
		/// set directly with the property's type.
		/// </summary>
		private void InsertMasterGrades(List<Stamp.UDMaster> UDMasters)
		{
			SqlCeUpdatableRecord vrec;
			Stamp.UDMaster vudm;
			for (int i = 0; i < UDMasters.Count; i++)
			{
				vudm = UDMasters[i];

				// A fresh record per item; a record is not reused after Insert.
				vrec = resultSet.CreateRecord();
				SetNullableString(vrec, 4, vudm.AltCat1);
				SetNullableString(vrec, 5, vudm.AltCat2);
				SetNullableString(vrec, 6, vudm.AltCat3);
				SetNullableString(vrec, 7, vudm.AltCat4);
				SetNullableString(vrec, 51, vudm.Category);
				vrec.SetBoolean(50, vudm.Custom);
				SetNullableString(vrec, 10, vudm.DenomColor);
				SetNullableString(vrec, 27, vudm.Description);
				SetNullableString(vrec, 38, vudm.DesignType);
				SetNullableString(vrec, 9, vudm.DOI);
				SetNullableString(vrec, 32, vudm.FDCImage);
				vrec.SetSqlMoney(14, ToSqlMoney(vudm.FDCValue));
				SetNullableString(vrec, 26, vudm.H2O);
				vrec.SetDouble(34, vudm.Height);
				SetNullableString(vrec, 28, vudm.Image1);
				SetNullableString(vrec, 29, vudm.Image2);
				SetNullableString(vrec, 30, vudm.Image3);
				SetNullableString(vrec, 31, vudm.Image4);
				vrec.SetBoolean(42, vudm.Inventoried);
				SetNullableString(vrec, 48, vudm.Location);
				vrec.SetBoolean(43, vudm.LockPricing);
				vrec.SetSqlMoney(18, ToSqlMoney(vudm.LPMintValue));
				vrec.SetSqlMoney(19, ToSqlMoney(vudm.LPUsedValue));
				vrec.SetBoolean(36, vudm.MainVariety);
				// Minkus and Fenmenix use SetString rather than SetNullableString, unlike the
				// other text columns.
				vrec.SetString(0,  vudm.Minkus);
				vrec.SetSqlMoney(12, ToSqlMoney(vudm.MintValue));
				vrec.SetInt16(35, vudm.NHPercent);
				vrec.SetSqlMoney(58, ToSqlMoney(vudm.NVFDC));
				vrec.SetSqlMoney(54, ToSqlMoney(vudm.NVGrades));
				vrec.SetSqlMoney(72, ToSqlMoney(vudm.NVPNB1));
				vrec.SetSqlMoney(73, ToSqlMoney(vudm.NVPNB2));
				vrec.SetSqlMoney(74, ToSqlMoney(vudm.NVPNBT));
				vrec.SetSqlMoney(64, ToSqlMoney(vudm.NVPNC1));
				vrec.SetSqlMoney(65, ToSqlMoney(vudm.NVPNC2));
				vrec.SetSqlMoney(66, ToSqlMoney(vudm.NVPNC3));
				vrec.SetSqlMoney(67, ToSqlMoney(vudm.NVPNCT));
				vrec.SetInt16(24, vudm.PBSize);
				vrec.SetSqlMoney(15, ToSqlMoney(vudm.PBMintValue));
				vrec.SetSqlMoney(16, ToSqlMoney(vudm.PBUsedValue));
				SetNullableString(vrec, 11, vudm.Perf);
				vrec.SetInt32(57, vudm.QCFDC);
				vrec.SetInt32(53, vudm.QCGrades);
				vrec.SetInt32(69, vudm.QCPNB1);
				vrec.SetInt32(70, vudm.QCPNB2);
				vrec.SetInt32(71, vudm.QCPNBT);
				vrec.SetInt32(60, vudm.QCPNC1);
				vrec.SetInt32(61, vudm.QCPNC2);
				vrec.SetInt32(62, vudm.QCPNC3);
				vrec.SetInt32(63, vudm.QCPNCT);
				vrec.SetInt32(78, vudm.QCPSL);
				vrec.SetInt32(76, vudm.QCPWL);
				vrec.SetInt64(37, vudm.QtyIssued);
				vrec.SetInt32(56, vudm.RCFDC);
				vrec.SetInt32(52, vudm.RCGrades);
				vrec.SetInt32(68, vudm.RCPNB);
				vrec.SetInt32(59, vudm.RCPNC);
				vrec.SetInt32(77, vudm.RCPSL);
				vrec.SetInt32(75, vudm.RCPWL);
				vrec.SetInt32(55, vudm.SCGrades);
				vrec.SetString(2,  vudm.Fenmenix);
				SetNullableString(vrec, 3, vudm.FenmenixMixed);
				vrec.SetSqlMoney(20, ToSqlMoney(vudm.Extra1Value));
				vrec.SetSqlMoney(21, ToSqlMoney(vudm.Extra2Value));
				vrec.SetSqlMoney(22, ToSqlMoney(vudm.Extra3Value));
				vrec.SetSqlMoney(23, ToSqlMoney(vudm.Extra4Value));
				vrec.SetInt32(1, vudm.SeqNum);
				vrec.SetInt16(25, vudm.SHSize);
				vrec.SetSqlMoney(17, ToSqlMoney(vudm.SHValue));
				SetNullableDateTime(vrec, 41, vudm.UpdateTS);
				vrec.SetSqlMoney(13, ToSqlMoney(vudm.UsedValue));
				SetNullableString(vrec, 44, vudm.UserCat1);
				SetNullableString(vrec, 45, vudm.UserCat2);
				SetNullableString(vrec, 46, vudm.UserCat3);
				SetNullableString(vrec, 47, vudm.UserCat4);
				vrec.SetDouble(33, vudm.Width);
				SetNullableString(vrec, 49, vudm.XRef);
				SetNullableString(vrec, 8, vudm.Year);
				vrec.SetInt16(39, vudm.MNHReducer);
				vrec.SetBoolean(40, vudm.NoNHV);
				vrec.SetBoolean(79, vudm.Modified);
				vrec.SetInt32(92, vudm.PriceMod);
				vrec.SetSqlMoney(80, ToSqlMoney(vudm.NPPFDC));
				vrec.SetSqlMoney(81, ToSqlMoney(vudm.NPPGRD));
				vrec.SetSqlMoney(82, ToSqlMoney(vudm.NPPPNB));
				vrec.SetSqlMoney(83, ToSqlMoney(vudm.NPPPNC));
				vrec.SetSqlMoney(84, ToSqlMoney(vudm.NSPFDC));
				vrec.SetSqlMoney(85, ToSqlMoney(vudm.NSPGRD));
				vrec.SetSqlMoney(86, ToSqlMoney(vudm.NSPPNB));
				vrec.SetSqlMoney(87, ToSqlMoney(vudm.NSPPNC));
				vrec.SetSqlMoney(88, ToSqlMoney(vudm.ANPGRD));
				vrec.SetSqlMoney(89, ToSqlMoney(vudm.ANPFDC));
				vrec.SetSqlMoney(90, ToSqlMoney(vudm.ANPPNB));
				vrec.SetSqlMoney(91, ToSqlMoney(vudm.ANPPNC));
				// If Insert throws partway, the rows already inserted stay in the table and the
				// list is not cleared.
				resultSet.Insert(vrec);
			}
			// Clearing happens only after every row is inserted, so the caller's list comes back
			// empty on success.
			UDMasters.Clear();
		}

		/// <summary>
		/// Same pattern as the UDMaster overload, for plate number blocks. The H and NH pairs of
		/// purchase and sell dates and prices each go to their own ordinals.
		/// </summary>
		private void InsertMasterGrades(List<Stamp.PlateNumberBlock> PNBs)
		{
			SqlCeUpdatableRecord vrec;
			Stamp.PlateNumberBlock vudm;
			for (var i = 0; i < PNBs.Count; i++)
			{
				vudm = PNBs[i];

				vrec = resultSet.CreateRecord();
				vrec.SetString(0, vudm.Minkus);
				SetNullableString(vrec, 4, vudm.Notes);
				SetNullableString(vrec, 3, vudm.PlateNumber);
				SetNullableDateTime(vrec, 12, vudm.PurchaseDateNH);
				vrec.SetSqlMoney(14, ToSqlMoney(vudm.PurchasePriceNH));
				SetNullableDateTime(vrec, 16, vudm.SellDateNH);
				vrec.SetSqlMoney(18, ToSqlMoney(vudm.SellPriceNH));
				SetNullableDateTime(vrec, 11, vudm.PurchaseDateH);
				vrec.SetSqlMoney(13, ToSqlMoney(vudm.PurchasePriceH));
				SetNullableDateTime(vrec, 15, vudm.SellDateH);
				vrec.SetSqlMoney(17, ToSqlMoney(vudm.SellPriceH));
				vrec.SetInt32(1, vudm.SeqNum);
				vrec.SetInt16(2, vudm.SID);
				SetNullableDateTime(vrec, 19, vudm.UpdateTS);
				SetNullableString(vrec, 10, vudm.UserNotes);
				vrec.SetInt32(7, vudm.VFHQty);
				vrec.SetSqlMoney(5, ToSqlMoney(vudm.VFHVal));
				vrec.SetInt32(8, vudm.VFNHQty);
				vrec.SetSqlMoney(6, ToSqlMoney(vudm.VFNHVal));
				vrec.SetSqlMoney(9, ToSqlMoney(vudm.PNBNet));
				SetNullableString(vrec, 20, vudm.Image);
				SetNullableString(vrec, 21, vudm.Location);
				resultSet.Insert(vrec);
			}
			PNBs.Clear();
		}

		/// <summary>
		/// Same pattern for plate number coils. Dates, prices and quantities come in three parallel
		/// sets, numbered 1, 3 and 5, each set on adjacent ordinals.
		/// </summary>
		private void InsertMasterGrades(List<Stamp.PlateNumberCoil> PNCs)
		{
			SqlCeUpdatableRecord vrec;
			Stamp.PlateNumberCoil vudm;
			for (var i = 0; i < PNCs.Count; i++)
			{
				vudm = PNCs[i];

				vrec = resultSet.CreateRecord();
				vrec.SetString(0, vudm.Minkus);
				SetNullableString(vrec, 4, vudm.Notes);
				SetNullableString(vrec, 3, vudm.PlateNumber);
				SetNullableDateTime(vrec, 13, vudm.PurchaseDate1);
				SetNullableDateTime(vrec, 14, vudm.PurchaseDate3);
				SetNullableDateTime(vrec, 15, vudm.PurchaseDate5);
				vrec.SetSqlMoney(16, ToSqlMoney(vudm.PurchasePrice1));
				vrec.SetSqlMoney(17, ToSqlMoney(vudm.PurchasePrice3));
				vrec.SetSqlMoney(18, ToSqlMoney(vudm.PurchasePrice5));
				vrec.SetInt32(8, vudm.QStripOf1);
				vrec.SetInt32(9, vudm.QStripOf3);
				vrec.SetInt32(10, vudm.QStripOf5);
				SetNullableDateTime(vrec, 19, vudm.SellDate1);
				SetNullableDateTime(vrec, 20, vudm.SellDate3);
				SetNullableDateTime(vrec, 21, vudm.SellDate5);
				vrec.SetSqlMoney(22, ToSqlMoney(vudm.SellPrice1));
				vrec.SetSqlMoney(23, ToSqlMoney(vudm.SellPrice3));
				vrec.SetSqlMoney(24, ToSqlMoney(vudm.SellPrice5));
				vrec.SetInt32(1, vudm.SeqNum);
				vrec.SetSqlMoney(5, ToSqlMoney(vudm.StripOf1));
				vrec.SetSqlMoney(6, ToSqlMoney(vudm.StripOf3));
				vrec.SetSqlMoney(7, ToSqlMoney(vudm.StripOf5));
				vrec.SetInt16(2, vudm.SID);
				SetNullableDateTime(vrec, 25, vudm.UpdateTS);
				SetNullableString(vrec, 12, vudm.UserNotes);
				vrec.SetSqlMoney(11, ToSqlMoney(vudm.PNCNet));
				SetNullableString(vrec, 26, vudm.Image);
				SetNullableString(vrec, 27, vudm.Location);
				resultSet.Insert(vrec);
			}
			PNCs.Clear();
		}

		/// <summary>
		/// Same pattern for grade definitions; every column here is set directly, with no nullable
		/// helpers.
		/// </summary>
		private void InsertMasterGrades(List<Structures.MasterGrade> Grades)
		{
			SqlCeUpdatableRecord vrec;
			Structures.MasterGrade vudm;
			for (int i = 0; i < Grades.Count; i++)
			{
				vudm = Grades[i];

				vrec = resultSet.CreateRecord();
				vrec.SetString(6, vudm.Derived);
				vrec.SetString(0, vudm.InternalName);
				vrec.SetInt16(4, vudm.Multiplier);
				vrec.SetBoolean(8, vudm.NHGrade);
				vrec.SetInt16(5, vudm.NHRatio);
				vrec.SetString(3, vudm.PrintLongName);
				vrec.SetString(2, vudm.PrintShortName);
				vrec.SetBoolean(11, vudm.ReadOnly);
				vrec.SetString(1, vudm.ScreenName);
				vrec.SetInt16(10, vudm.SortOrder);
				// SourceValue is narrowed to a byte, so only values in 0–255 are stored unchanged.
				vrec.SetByte(7, (byte)vudm.SourceValue);
				vrec.SetInt16(9, vudm.StampsPerGrade);
				vrec.SetBoolean(12, vudm.Visible);
				resultSet.Insert(vrec);
			}
			Grades.Clear();
		}
		#endregion

		/// <summary>
		/// Resolves a field of the current direct command's table to its ordinal and data type. The
		/// command text is used as the table name.
		/// </summary>
		private void GetFieldInfo(string sField, out Int32 vOrdinal, out DataType vType)
		{
			ValidateCommand();
			string vTableName = directCommands[directIndex].CommandText;
			
			// FindFieldOrdinal throws on a missing field, so a field not found ends here with its
			// exception.
			vOrdinal = FindFieldOrdinal(sField);
			if (vOrdinal < 0)
			{
				throw new Exception(Embedded.StringTable.GetString(49085) + sField);
			}
			vType = DBGetFieldType(vTableName, sField);
		}

		/// <summary>
		/// Asks DBFindOrdinalIndex for the field's ordinal within the current direct command's
		/// table. Any negative result becomes an exception carrying the field name.
		/// </summary>
		private Int32 FindFieldOrdinal(string sField)
		{
			ValidateCommand();
			
			Int32 vOrdinal;
			vOrdinal = DBFindOrdinalIndex(directCommands[directIndex].CommandText, sField);
			if (vOrdinal < 0)
			{
				throw new Exception(Embedded.StringTable.GetString(49144) + sField);
			}
			return vOrdinal;
		}

		/// <summary>
		/// Maps a table ordinal to a position in schemaFields by counting only the entries for the
		/// current table. For example, with entries for tables A, B, A, A and table A, ordinal 1
		/// returns 2. The table's fields must appear in schemaFields in ordinal order for this to
		/// hold.
		/// </summary>
		private Int32 FindSchemaIndex(Int32 vOrdinalIndex)
		{
			ValidateCommand();
			
			Int32 i;
			string packTableName = directCommands[directIndex].CommandText;

			Int32 currOrdinal = 0;
			for (i = 0; i < schemaFields.Count; i++)
			{
				if (schemaFields[i].Table.Equals(packTableName))
				{
					if (currOrdinal == vOrdinalIndex)
					{
						return i;
					}
					else
					{
						currOrdinal++;
					}
				}
			}
			// Reached when the table has no more than vOrdinalIndex entries, including a negative
			// index.
			throw new Exception(Embedded.StringTable.GetString(49207) + vOrdinalIndex + Embedded.StringTable.GetString(49278));
		}

		/// <summary>
		/// Runs one text command, a string-table prefix followed by sArg, against a table. It
		/// returns true on success; on failure it returns false and the message is left in
		/// lastError.
		/// </summary>
		private bool ExecuteTableCommand(string sArg, bool bTrans)
		{
			SqlCeTransaction vTrans = null;
			bool vHaveTrans = false;
			SqlCeCommand vcmdNoQuery = null;
			// Cleared first so the return value reflects only this call.
			lastError = String.Empty;
			try
			{
				if (isOpen == false)
				{
					throw new Exception(Embedded.StringTable.GetString(47325));
				}

				// A null sArg throws here inside the try, so it also ends in false with lastError
				// set rather than escaping.
				if (sArg.Length == 0)
				{
					throw new Exception(Embedded.StringTable.GetString(47716));
				}
				if (DBValidTable(sArg) == false)
				{
					throw new Exception(Embedded.StringTable.GetString(47755));
				}
				// The connection state and table name are checked before any transaction starts,
				// so bad input never opens one.
				if (bTrans == true)
				{
					vTrans = connection.BeginTransaction();
					vHaveTrans = true;
				}
				vcmdNoQuery = connection.CreateCommand();
				if (bTrans == true)
				{
					vcmdNoQuery.Transaction = vTrans;
				}
				vcmdNoQuery.CommandType = CommandType.Text;
				vcmdNoQuery.CommandText = Embedded.StringTable.GetString(49291) + sArg;
				vcmdNoQuery.ExecuteNonQuery();
				// The command is disposed before Commit.
				if (vcmdNoQuery != null)
				{
					vcmdNoQuery.Dispose();
					vcmdNoQuery = null;
				}
				if (bTrans == true)
				{
					vTrans.Commit();
				}
			}
			catch (Exception ex)
			{
				if (vcmdNoQuery != null)
				{
					vcmdNoQuery.Dispose();
					vcmdNoQuery = null;
				}
				// vHaveTrans is set only once BeginTransaction succeeds, so Rollback is attempted
				// only on a transaction that exists.
				if (vHaveTrans)
				{
					vTrans.Rollback();
				}
				lastError = Embedded.StringTable.GetString(49316) + ex.Message;
			}
			return lastError.Length == 0;
		}
		#endregion Masters

		#region Delegate Stuff

		/// <summary>
		/// Lets handlers stop a running job: after the event, isBusy takes the handler's StopJob
		/// value. With no handlers registered, isBusy is left unchanged.
		/// </summary>
		private void RaiseIdle(string sStatus)
		{
			if (databaseEventHandlers != null)
			{
				DBSMEventArgs cdbArgs = new DBSMEventArgs(sStatus);
				cdbArgs.EventType = DBSMEventArgs.DBSMEventType.Idle;
				databaseEventHandlers(cdbArgs);
				isBusy = cdbArgs.StopJob;
			}
		}

		/// <summary>
		/// After a critical event isBusy is set to false, but only when handlers are registered.
		/// </summary>
		private void RaiseCritical(string sStatus)
		{
			if (databaseEventHandlers != null)
			{
				DBSMEventArgs cdbArgs = new DBSMEventArgs(sStatus);
				cdbArgs.EventType = DBSMEventArgs.DBSMEventType.Critical;
				databaseEventHandlers(cdbArgs);
				isBusy = false;
			}
		}

		#endregion Delegate Stuff

		#region Indexed Functions

		/// <summary>
		/// Adds a value slot to each parallel per-field list and returns the new slot's index. For
		/// example, with 3 fields already present it returns 3. Every list must grow together so
		/// that one index addresses the same field in each.
		/// </summary>
		private int AddField(string sField)
		{
			int vIndex = fieldNames.Count;
			fieldNames.Add(sField);

			fieldChanged.Add(false);
			// Starting values are Common.NoDate(), zero, an empty string and a space.
			dateValues.Add(Common.NoDate());
			decimalValues.Add(0.0m);
			doubleValues.Add(0.0);
			fieldInts.Add(0);
			fieldLongs.Add(0);
			fieldStrings.Add(string.Empty);
			charValues.Add(' ');

			return vIndex;
		}

		/// <summary>
		/// Scans schemaFields for the entry matching both tableName and sField and copies its type,
		/// size and precision into the current-field members. The first match wins; no match raises
		/// ArgumentException.
		/// </summary>
		private void LoadFieldType(string sField)
		{
			if (tableName.Length == 0)
			{
				throw new Exception(Embedded.StringTable.GetString(49339));
			}

			SchemaField vField;
			for (int i = 0; i < schemaFields.Count; i++)
			{
				vField = schemaFields[i];
				if (vField.Table.Equals(tableName))
				{
					if (vField.Field.Equals(sField))
					{
						fieldType = vField.Type;
						fieldSize = vField.Size;
						fieldPrecision = vField.Precision;
						return;
					}
				}
			}
			throw new ArgumentException(Embedded.StringTable.GetString(49396) + sField + Embedded.StringTable.GetString(49419));
		}

		/// <summary>
		/// This checks that directIndex is in range and that its command was marked valid.
		/// Callers rely on it before they read directCommands[directIndex].
		/// </summary>
		private void ValidateCommand()
		{
			if (directIndex < 0 || directIndex >= directCommands.Count)
			{
				throw new Exception(Embedded.StringTable.GetString(49448));
			}
			// The range is checked first, so directValid is only indexed once directIndex is known
			// to be in bounds.
			if (directValid[directIndex] == false)
			{
				throw new Exception(Embedded.StringTable.GetString(49531));
			}
		}

		/// <summary>
		/// Same two-step check as ValidateCommand, for readerIndex against readerCommands and
		/// commandInUse.
		/// </summary>
		private void ValidateReader()
		{
			if (readerIndex < 0 || readerIndex >= readerCommands.Count)
			{
				throw new Exception(Embedded.StringTable.GetString(49652));
			}
			if (commandInUse[readerIndex] == false)
			{
				throw new Exception(Embedded.StringTable.GetString(49715));
			}
		}

		/// <summary>
		/// Same two-step check for datasetIndex against datasetCommands and datasetValid.
		/// </summary>
		private void ValidateDataSet()
		{
			if (datasetIndex < 0 || datasetIndex >= datasetCommands.Count)
			{
				throw new Exception(Embedded.StringTable.GetString(43014));
			}
			if (datasetValid[datasetIndex] == false)
			{
				throw new Exception(Embedded.StringTable.GetString(43085));
			}
		}

		/// <summary>
		/// Returns the position of sCallerTitle in the current reader's column name list, matched
		/// by its exact name. It throws if the reader is not open or the name is absent.
		/// </summary>
		private Int32 FindReaderColumn(string sCallerTitle)
		{
			Int32 vtemp;

			ValidateReader();

			if (readers[readerIndex] == null)
			{
				throw new Exception(Embedded.StringTable.GetString(42969));
			}

			int index = readerIndex;
			vtemp = commandParameters[index].IndexOf(sCallerTitle);
			if (vtemp < 0)
			{
				throw new ArgumentException(Embedded.StringTable.GetString(26543) + sCallerTitle + Embedded.StringTable.GetString(49816));
			}

			return vtemp;
		}

		/// <summary>
		/// Returns the position of sCallerTitle in the current dataset's column name list. It
		/// throws if the dataset is missing or the name is absent.
		/// </summary>
		private Int32 FindDataSetColumn(string sCallerTitle)
		{
			Int32 vtemp;

			ValidateDataSet();

			if (datasets[datasetIndex] == null)
			{
				throw new Exception(Embedded.StringTable.GetString(49877));
			}

			int index = datasetIndex;
			vtemp = dataSetColumnNames[index].IndexOf(sCallerTitle);
			if (vtemp < 0)
			{
				throw new ArgumentException(Embedded.StringTable.GetString(26543) + sCallerTitle + Embedded.StringTable.GetString(49916));
			}

			return vtemp;
		}

		/// <summary>
		/// Maps a reader column ordinal to its name through commandParameters, then has DBFindField
		/// fill vField for that name in tableName.
		/// </summary>
		private void LoadReaderField(Int32 vOrdinal, ref SchemaField vField)
		{
			ValidateReader();

			if (readers[readerIndex] == null)
			{
				throw new Exception(Embedded.StringTable.GetString(42969));
			}

			int index = readerIndex;
			// The bound is the open reader's FieldCount, so valid ordinals run from 0 to
			// FieldCount − 1.
			if (vOrdinal < 0 || vOrdinal >= readers[index].FieldCount)
			{
				throw new Exception(Embedded.StringTable.GetString(49971));
			}
			if (tableName.Length == 0)
			{
				throw new Exception(Embedded.StringTable.GetString(50036));
			}

			string vFieldName = commandParameters[index][vOrdinal];
			DBFindField(tableName, vFieldName, ref vField);
		}

		#endregion Indexed Functions
	}
}
