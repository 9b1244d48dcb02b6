/*
 * Month-end accounting requests arrive as JSON objects and are turned into report queries, tax
 * posting calls and banking transactions. Each answer is wrapped in an
 * AbstractMessageHandlerResponse named after its action. Most report handlers follow one path:
 * read the end date, store list, combine flag and CSV flag from the request, copy them into a find
 * object and run the matching query. They then return either the result rows or a CSVOutputClass
 * built from them, and often attach the find as a filter. Exceptions inside the report handlers
 * come back as an error response with the exception and a fixed message, while the tax posting and
 * banking handlers have no catch of their own. The bank charge handler locks the account's check
 * register around the posting and releases the lock on every path after it has been taken.
 */
using System;
using System.Collections.Generic;
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.BusinessLogic.Accounting.Checking;
using Rfms.BusinessLogic.Accounting.MonthEnd;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.Model;
using Rfms.Model.Find;
using Rfms.Model.Flags;
using Rfms.Model.GridDataSources;
using Rfms.Model.Query;
using Rfms.Model.Types;
using Rfms.Utility;

namespace MeasureOrderEntryService.Model
{
	#region ModelMessageHandler
	public partial class ModelMessageHandler : IMessageHandler
	{

		#region AccrualInventory_Report

		/// <summary>
		/// Builds the accrued inventory report for the requested end date and stores. With the CSV
		/// flag set, the whole result is converted in one call by
		/// MonthEndAccruedInventory.GetCSVOutput; otherwise the query result is returned as it is.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_MonthEndAccruedInventory(Newtonsoft.Json.Linq.JObject jObject)
		{
			//Get the parameters
			AbstractMessageHandlerResponse response = null;
			try
			{
				// The third argument is the fallback, so a request without an end date passes null
				// on to the query. Nothing here checks the date, so how a null date is treated
				// rests with the query.
				Date endDate = GetParameter<Date>(ParameterNames.EndDateFixAccrual, jObject, null);
				// When no store list is supplied, the fallback is the list from
				// Store.ListStoreCode(), so an omitted selection covers every listed store rather
				// than none.
				var stores = GetParameter<List<int>>(ParameterNames.StoreMultipleCode, jObject, Rfms.Model.Common.Store.ListStoreCode());
				var combineStores = GetParameter<bool>(ParameterNames.StoreCombine, jObject, false);
				// Picks the output form below. True returns a CSVOutputClass; false, the fallback,
				// returns the query rows for the page to render as JSON.
				var toCSV = GetParameter<bool>(ParameterNames.ToCSVFile, jObject, false);

				//Find the information we need
				MonthEndAccruedInventoryFind find = new MonthEndAccruedInventoryFind();
				// The find carries the request into the query, and the same object is later
				// attached to the response as its filter.
				find.Date = endDate;
				find.Stores = stores;
				find.CombineStores = combineStores;

				//Get our data
				var results = MonthEndAccruedInventory.Query(find);

				//Send the data to the js after converting it to json
				if (toCSV)
				{
					CSVOutputClass csv = MonthEndAccruedInventory.GetCSVOutput(results);
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndAccruedInventory", false, csv, null);
				}
				else
				{
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndAccruedInventory", false, results, null);
				}
				// Runs after either branch, so the filter travels with both the CSV and the row
				// response. If AddFilter throws, the catch replaces the response and no filter is
				// attached.
				response.AddFilter(find);
			}
			catch (Exception exception)
			{
				// Any failure in reading parameters, querying or building the CSV lands here. The
				// two-argument constructor carries the exception and message in place of data.
				response = new AbstractMessageHandlerResponse("Accounting_MonthEndAccruedInventory", new OperationResponseListJsonModel(exception, "Error getting Month End Accrued Inventory data"));

			}
			return response;
		}

		#endregion

		#region Accrual Labor Report

		/// <summary>
		/// Follows the same flow as the accrued inventory handler but runs against
		/// MonthEndAccruedLabor. The response constructors here are called without the fourth
		/// argument.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_MonthEndAccruedLabor(Newtonsoft.Json.Linq.JObject jObject)
		{
			//Get the parameters
			AbstractMessageHandlerResponse response = null;
			try
			{
				Date endDate = GetParameter<Date>(ParameterNames.EndDateFixAccrual, jObject, null);
				var stores = GetParameter<List<int>>(ParameterNames.StoreMultipleCode, jObject, Rfms.Model.Common.Store.ListStoreCode());
				var combineStores = GetParameter<bool>(ParameterNames.StoreCombine, jObject, false);
				var toCSV = GetParameter<bool>(ParameterNames.ToCSVFile, jObject, false);

				//Send it to the BL
				MonthEndAccruedLaborFind find = new MonthEndAccruedLaborFind();
				find.Date = endDate;
				find.Stores = stores;
				find.CombineStores = combineStores;

				if (find != null)
				{
					//Get our data
					var results = MonthEndAccruedLabor.Query(find);

					//Send the data to the js after converting it to json
					if (toCSV)
					{
						var csv = MonthEndAccruedLabor.GetCSVOutput(results);
						response = new AbstractMessageHandlerResponse("Accounting_MonthEndAccruedLabor", false, csv);
					}
					else
					{
						response = new AbstractMessageHandlerResponse("Accounting_MonthEndAccruedLabor", false, results);
					}
					// Attached after either output branch, so CSV and JSON responses both carry
					// the find.
					response.AddFilter(find);
				}
			}
			catch (Exception exception)
			{
				response = new AbstractMessageHandlerResponse("Accounting_MonthEndAccruedLabor", new OperationResponseListJsonModel(exception, "Error getting Month End Accrued Labor data"));
			}
			return response;
		}

		#endregion

		#region WIP Material Report

		/// <summary>
		/// Method handler for the Accounting_MonthEndWIPMaterial action
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_MonthEndWIPMaterial(Newtonsoft.Json.Linq.JObject jObject)
		{
			//Get the parameters
			AbstractMessageHandlerResponse response = null;
			// The WIP material, material percent billed and labor percent billed handlers share
			// MonthEndWIPReportFind and MonthEndWIPReport.Query. ReportType is the only field that
			// tells the query which report to build, so changing it changes the data returned.
			try
			{
				var endDate = GetParameter<Date>(ParameterNames.EndDateFixAccrual, jObject, null);
				var stores = GetParameter<List<int>>(ParameterNames.StoreMultipleCode, jObject, Rfms.Model.Common.Store.ListStoreCode());
				var combineStores = GetParameter<bool>(ParameterNames.StoreCombine, jObject, false);
				var toCSV = GetParameter<bool>(ParameterNames.ToCSVFile, jObject, false);

				//Send it to the BL
				MonthEndWIPReportFind find = new MonthEndWIPReportFind();
				find.ReportType = WIPReportType.Material;
				find.Date = endDate;
				find.Stores = stores;
				find.CombineStores = combineStores;

				//Get our data
				var results = MonthEndWIPReport.Query(find);

				//Send the data to the js after converting it to json
				if (!toCSV)
				{
					// Only this JSON branch attaches the find as a filter; the CSV response below
					// is returned without one.
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndWIPMaterial", false, results, null);
					response.AddFilter(find);
				}
				else
				{
					// The CSV is built row by row: each result writes itself into the shared csv
					// object, passing itself as the record, so lines follow the order in which the
					// results enumerate. An empty result makes no WriteRecord calls and returns an
					// empty CSVOutputClass.
					var csv = new CSVOutputClass();
					foreach (var report in results)
					{
						report.WriteRecord(csv, report);
					}
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndWIPMaterial", false, csv, null);
				}
			}
			catch (Exception exception)
			{
				// Errors from the query or from any row's WriteRecord end here, so a partly built
				// CSV is discarded.
				response = new AbstractMessageHandlerResponse("Accounting_MonthEndWIPMaterial", new OperationResponseListJsonModel(exception, "Error getting Month End WIP Material data"));

			}
			return response;
		}

		#endregion

		#region WIP Material Percent Billed Report

		/// <summary>
		/// Differs from the WIP material handler only in its action name and in ReportType
		/// MaterialPercentBilled. It also attaches the filter only to the JSON response.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_MonthEndWIPMaterialPercentBilled(Newtonsoft.Json.Linq.JObject jObject)
		{
			//Get the parameters
			AbstractMessageHandlerResponse response = null;
			try
			{
				var endDate = GetParameter<Date>(ParameterNames.EndDateFixAccrual, jObject, null);
				var stores = GetParameter<List<int>>(ParameterNames.StoreMultipleCode, jObject, Rfms.Model.Common.Store.ListStoreCode());
				var combineStores = GetParameter<bool>(ParameterNames.StoreCombine, jObject, false);
				var toCSV = GetParameter<bool>(ParameterNames.ToCSVFile, jObject, false);

				//Send it to the BL
				MonthEndWIPReportFind find = new MonthEndWIPReportFind();
				find.ReportType = WIPReportType.MaterialPercentBilled;
				find.Date = endDate;
				find.Stores = stores;
				find.CombineStores = combineStores;

				//Get our data
				var results = MonthEndWIPReport.Query(find);

				//Send the data to the js after converting it to json
				if (!toCSV)
				{
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndWIPMaterialPercentBilled", false, results, null);
					response.AddFilter(find);
				}
				else
				{
					var csv = new CSVOutputClass();
					foreach (var report in results)
					{
						report.WriteRecord(csv, report);
					}
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndWIPMaterialPercentBilled", false, csv, null);
				}
			}
			catch (Exception exception)
			{
				response = new AbstractMessageHandlerResponse("Accounting_MonthEndWIPMaterialPercentBilled", new OperationResponseListJsonModel(exception, "Error getting Month End WIP Material Percent Billed data"));

			}
			return response;
		}

		/// <summary>
		/// Method handler for the Accounting_MonthEndWIPLaborPercentBilled action
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_MonthEndWIPLaborPercentBilled(Newtonsoft.Json.Linq.JObject jObject)
		{
			//Get the parameters
			AbstractMessageHandlerResponse response = null;
			try
			{
				Date endDate = GetParameter<Date>(ParameterNames.EndDateFixAccrual, jObject, null);
				var stores = GetParameter<List<int>>(ParameterNames.StoreMultipleCode, jObject, Rfms.Model.Common.Store.ListStoreCode());
				var combineStores = GetParameter<bool>(ParameterNames.StoreCombine, jObject, false);
				var toCSV = GetParameter<bool>(ParameterNames.ToCSVFile, jObject, false);

				//Send it to the BL
				MonthEndWIPReportFind find = new MonthEndWIPReportFind();
				// Differs from the two handlers above only in asking for the LaborPercentBilled
				// report type.
				find.ReportType = WIPReportType.LaborPercentBilled;
				find.Date = endDate;
				find.Stores = stores;
				find.CombineStores = combineStores;

				//Get our data
				var results = MonthEndWIPReport.Query(find);

				//Send the data to the js after converting it to json
				if (!toCSV)
				{
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndWIPLaborPercentBilled", false, results, null);
					response.AddFilter(find);
				}
				else
				{
					var csv = new CSVOutputClass();
					foreach (var report in results)
					{
						report.WriteRecord(csv, report);
					}
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndWIPLaborPercentBilled", false, csv, null);
				}
			}
			catch (Exception exception)
			{
				response = new AbstractMessageHandlerResponse("Accounting_MonthEndWIPLaborPercentBilled", new OperationResponseListJsonModel(exception, "Error getting Month End WIP Labor Percent Billed data"));

			}
			return response;
		}

		#endregion

		#region WIP Labor Report

		/// <summary>
		/// Unlike the other WIP handlers, this one sends its query to MonthEndWIPLaborReport rather
		/// than MonthEndWIPReport. The find is still a MonthEndWIPReportFind with ReportType Labor.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_MonthEndWIPLabor(Newtonsoft.Json.Linq.JObject jObject)
		{
			//Get the parameters
			AbstractMessageHandlerResponse response = null;
			try
			{
				var endDate = GetParameter<Date>(ParameterNames.EndDateFixAccrual, jObject, null);
				var stores = GetParameter<List<int>>(ParameterNames.StoreMultipleCode, jObject, Rfms.Model.Common.Store.ListStoreCode());
				var combineStores = GetParameter<bool>(ParameterNames.StoreCombine, jObject, false);
				var toCSV = GetParameter<bool>(ParameterNames.ToCSVFile, jObject, false);

				//Send it to the BL
				MonthEndWIPReportFind find = new MonthEndWIPReportFind();
				find.ReportType = WIPReportType.Labor;
				find.Date = endDate;
				find.Stores = stores;
				find.CombineStores = combineStores;

				//Get our data
				var results = MonthEndWIPLaborReport.Query(find);

				//Send the data to the js after converting it to json
				if (!toCSV)
				{
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndWIPLabor", false, results, null);
				}
				else
				{
					var csv = new CSVOutputClass();
					foreach (var report in results)
					{
						report.WriteRecord(csv, report);
					}
					// Before replying, the CSV is also saved to MonthEndWIPLaborReport.txt. This
					// nested try keeps a failed write from reaching the outer catch, so the error
					// is only logged and the client still receives the CSV.
					try
					{
						csv.SaveCSV("MonthEndWIPLaborReport.txt", false);
					}
					catch (Exception fileException)
					{
						LOG.Error(fileException);
					}
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndWIPLabor", false, csv, null);
				}
				// Here the filter is attached for both JSON and CSV output, unlike the other WIP
				// handlers.
				response.AddFilter(find);
			}
			catch (Exception exception)
			{
				response = new AbstractMessageHandlerResponse("Accounting_MonthEndWIPLabor", new OperationResponseListJsonModel(exception, "Error getting Month End WIP Labor data"));

			}
			return response;
		}

		#endregion
		#region Accounts Receivable (Unbooked)

		/// <summary>
		/// Method handler for the Accounting_MonthEndUnBookedAccountsReceivable action
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_MonthEndUnBookedAccountsReceivable(Newtonsoft.Json.Linq.JObject jObject)
		{
			//Get the parameters
			AbstractMessageHandlerResponse response = null;
			// Reads the same four parameters as the accrual handlers and queries through
			// ARMonthEndUnbookedRow. Its GetCSVOutput converts the full result in one call instead
			// of the handler writing row by row.
			try
			{
				Date endDate = GetParameter<Date>(ParameterNames.EndDateFixAccrual, jObject, null);
				var stores = GetParameter<List<int>>(ParameterNames.StoreMultipleCode, jObject, Rfms.Model.Common.Store.ListStoreCode());
				var combineStores = GetParameter<bool>(ParameterNames.StoreCombine, jObject, false);
				var toCSV = GetParameter<bool>(ParameterNames.ToCSVFile, jObject, false);

				//Send it to the BL
				ARMonthEndUnbookedFind find = new ARMonthEndUnbookedFind();
				find.Date = endDate;
				find.Stores = stores;
				find.CombineStores = combineStores;

				//Get our data
				var results = ARMonthEndUnbookedRow.Query(find);

				//Send the data to the js after converting it to json
				if (toCSV)
				{
					var csv = ARMonthEndUnbookedRow.GetCSVOutput(results);
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndUnBookedAccountsReceivable", false, csv, null);
				}
				else
				{
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndUnBookedAccountsReceivable", false, results, null);
				}
				// Runs after both branches, so either response carries the find.
				response.AddFilter(find);
			}
			catch (Exception exception)
			{
				response = new AbstractMessageHandlerResponse("Accounting_MonthEndUnBookedAccountsReceivable", new OperationResponseListJsonModel(exception, "Error getting Month End UnBooked Accounts Receivable data"));
			}
			return response;
		}

		#endregion

		#region AutoPostTaxes

		/// <summary>
		/// Returns the value of JobCost.LastDateTaxesPosted() as the response data. The request
		/// object is not read, and there is no catch, so an exception from the call leaves this
		/// handler.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_MonthEndLastDateTaxesPosted(Newtonsoft.Json.Linq.JObject jObject)
		{
			AbstractMessageHandlerResponse response = null;
			response = new AbstractMessageHandlerResponse("Accounting_MonthEndLastDateTaxesPosted", false, Rfms.Model.Common.JobCost.LastDateTaxesPosted(), null);
			return response;
		}



		/// <summary>
		/// Unposts taxes for the end date read from the request. The boolean from UnpostTaxes picks
		/// the response.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_MonthEndUnPostTaxes(Newtonsoft.Json.Linq.JObject jObject)
		{
			AbstractMessageHandlerResponse response = null;
			var unpost = Rfms.Model.Common.JobCost.UnpostTaxes(GetParameter<Date>(ParameterNames.EndDateFixAccrual, jObject, null));
			// A true result gives the model a false flag and the "Taxes unposted" message. A false
			// result gives it a true flag, the value the other handlers here pass for lock and
			// parameter errors. No catch surrounds the call, so an exception from UnpostTaxes or
			// parameter reading leaves the handler.
			if (unpost)
			{
				response = new AbstractMessageHandlerResponse("Accounting_MonthEndUnPostTaxes", new OperationResponseListJsonModel(false, "Taxes unposted"));
			}
			else
			{

				response = new AbstractMessageHandlerResponse("Accounting_MonthEndUnPostTaxes", new OperationResponseListJsonModel(true, "Error getting Month End UnBooked Accounts Receivable data"));
			}
			return response;
		}
		#endregion

		#region Taxes

		/// <summary>
		/// Method handler for the Accounting_MonthEndTaxReport action
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_MonthEndTaxReport(Newtonsoft.Json.Linq.JObject jObject)
		{
			//Get the parameters
			AbstractMessageHandlerResponse response = null;
			try
			{
				// Besides the end date, this handler reads a history date range and a report type.
				// The range falls back to one with both ends null, and the report type falls back
				// to Summary.
				var endDate = GetParameter<Date>(ParameterNames.EndDateFixAccrual, jObject, null);
				var historyDateRange = GetParameter<ValueRange<Date>>(ParameterNames.HistoryDateRange, jObject, new ValueRange<Date>(null, null));
				var stores = GetParameter<List<int>>(ParameterNames.StoreMultipleCode, jObject, Rfms.Model.Common.Store.ListStoreCode());
				var combineStores = GetParameter<bool>(ParameterNames.StoreCombine, jObject, false);
				var reportType = GetParameter<MonthEndTaxReportType>(ParameterNames.JCTaxReportType, jObject, MonthEndTaxReportType.Summary);
				var toCSV = GetParameter<bool>(ParameterNames.ToCSVFile, jObject, false);

				//Send it to the BL
				MonthEndTaxReportFind find = new MonthEndTaxReportFind();
				// This find names the end date ReportDate rather than Date.
				find.ReportDate = endDate;
				find.HistoryDateRange = historyDateRange;
				find.Stores = stores;
				find.CombineStores = combineStores;
				find.ReportType = reportType;

				//Get our data
				var results = MonthEndTaxReport.Find(find);

				//Send the data to the js after converting it to json
				if (toCSV)
				{
					CSVOutputClass csv = new CSVOutputClass();
					foreach (var row in results)
					{
						// Each row is stamped with the requested report type before WriteRecord
						// runs, so the record writer sees the same type the find asked for. The
						// rows in results are modified themselves, and the same rows are not
						// returned as JSON in this branch.
						row.ReportType = reportType;
						row.WriteRecord(csv, row);
					}

					response = new AbstractMessageHandlerResponse("Accounting_MonthEndTaxReport", false, csv);
				}
				else
				{
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndTaxReport", false, results, null);
				}
				// Attached after either branch, so the CSV and row responses both carry the find
				// with its history range and report type.
				response.AddFilter(find);
			}
			catch (Exception exception)
			{
				response = new AbstractMessageHandlerResponse("Accounting_MonthEndTaxReport", new OperationResponseListJsonModel(exception, "Error getting Month End Tax Report data"));
			}
			return response;
		}
		#endregion

		#region Inventory Balance Report

		/// <summary>
		/// Fetches its rows with GetDataRow rather than Query and sets the end date as ReportDate.
		/// As with the WIP handlers, only the JSON response carries the filter.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_MonthEndInventoryBalanceReport(Newtonsoft.Json.Linq.JObject jObject)
		{
			//Get the parameters
			AbstractMessageHandlerResponse response = null;
			try
			{
				Date endDate = GetParameter<Date>(ParameterNames.EndDateFixAccrual, jObject, null);
				var stores = GetParameter<List<int>>(ParameterNames.StoreMultipleCode, jObject, Rfms.Model.Common.Store.ListStoreCode());
				var combineStores = GetParameter<bool>(ParameterNames.StoreCombine, jObject, false);
				var toCSV = GetParameter<bool>(ParameterNames.ToCSVFile, jObject, false);

				//Send it to the BL
				MonthEndInventoryBalanceReportFind find = new MonthEndInventoryBalanceReportFind();
				find.ReportDate = endDate;
				find.Stores = stores;
				find.CombineStores = combineStores;

				//Get our data
				var results = MonthEndInventoryBalanceReport.GetDataRow(find);

				//Send the data to the js after converting it to json
				if (!toCSV)
				{
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndInventoryBalanceReport", false, results, null);
					response.AddFilter(find);
				}
				else
				{
					var csv = new CSVOutputClass();
					foreach (var report in results)
					{
						report.WriteRecord(csv, report);
					}
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndInventoryBalanceReport", false, csv, null);
				}
			}
			catch (Exception exception)
			{
				response = new AbstractMessageHandlerResponse("Accounting_MonthEndInventoryBalanceReport", new OperationResponseListJsonModel(exception, "Error getting Month End Inventory Balance Report data"));

			}
			return response;
		}

		#endregion

		#region GST Balance Report
		/// <summary>
		/// Takes a report date range instead of an end date, with both ends null by fallback. It
		/// passes the range, stores and combine flag straight to MonthEndGSTDataRow.Get without a
		/// find object, so neither response gets a filter.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_MonthEndGSTReport(Newtonsoft.Json.Linq.JObject jObject)
		{
			//Get the parameters
			AbstractMessageHandlerResponse response = null;
			try
			{
				var reportDateRange = GetParameter<ValueRange<Date>>(ParameterNames.ReportDateRange, jObject, new ValueRange<Date>(null, null));
				var stores = GetParameter<List<int>>(ParameterNames.StoreMultipleCode, jObject, Rfms.Model.Common.Store.ListStoreCode());
				var combineStores = GetParameter<bool>(ParameterNames.StoreCombine, jObject, false);
				var toCSV = GetParameter<bool>(ParameterNames.ToCSVFile, jObject, false);

				//Get our data
				MonthEndGSTReturnData results = MonthEndGSTDataRow.Get(reportDateRange, stores, combineStores);


				//Send the data to the js after converting it to json
				if (!toCSV)
				{
					// JSON output returns the whole MonthEndGSTReturnData object, while the CSV
					// below holds only the entries of its MonthEndGSTDataRows.
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndGSTReport", false, results, null);
				}
				else
				{
					var csv = new CSVOutputClass();
					foreach (var report in results.MonthEndGSTDataRows)
					{
						report.WriteRecord(csv, report);
					}
					response = new AbstractMessageHandlerResponse("Accounting_MonthEndGSTReport", false, csv, null);
				}
			}
			catch (Exception exception)
			{
				response = new AbstractMessageHandlerResponse("Accounting_MonthEndGSTReport", new OperationResponseListJsonModel(exception, "Error getting Month End GST Report data"));

			}
			return response;
		}
		#endregion

		#region Banking
		#region Bank Charge
		/// <summary>
		/// Posts a bank charge against the checking account's check register while holding a record
		/// lock on that register. The calls run in this order: IsLocked, Lock, post, then UnLock.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_BankingBankCharge(Newtonsoft.Json.Linq.JObject jObject)
		{
			AbstractMessageHandlerResponse response = null;
			var parameters = GetParameter<BankChargeParameters>(ParameterNames.BankChargeJsonModel, jObject, null);
			// Without parameters, nothing is locked or posted and a "no parameters given" error is
			// returned.
			if (parameters != null)
			{
				// A null result is treated as a free register. Any other value makes the handler
				// answer with the "already locked" message without trying to lock.
				var isLocked = Rfms.Database.DbLogon.RecordLocking.IsLocked(Rfms.Locking.LockType.CheckingAccountCheckRegister, parameters.CheckingAccount.CheckRegister);
				if(isLocked == null)
				{
					// Lock can still fail after the check. A null LockEntry on the result counts
					// as failure: nothing is posted, and since no lock was obtained, none is
					// released.
					var lockEntry = Rfms.Database.DbLogon.RecordLocking.Lock(Rfms.Locking.LockType.CheckingAccountCheckRegister, parameters.CheckingAccount.CheckRegister);
					if(lockEntry.LockEntry != null)
					{
						Tuple<BankingTransactionReturnData, OperationResponseList> results;
						// If posting throws, the lock is released first and the exception
						// rethrown. This method has no outer catch, so the exception reaches the
						// handler's caller with the register unlocked.
						try
						{
							results = (new BankCharge(parameters).PostBankCharge());
						}
						catch (Exception)
						{
							Rfms.Database.DbLogon.RecordLocking.UnLock(Rfms.Locking.LockType.CheckingAccountCheckRegister, parameters.CheckingAccount.CheckRegister);
							throw;
						}
						// Item2 holds the operation messages and Item1 the transaction data. Both
						// branches release the lock before building the response, so every path
						// that obtained the lock also releases it.
						if (!results.Item2.IsError)
						{
							Rfms.Database.DbLogon.RecordLocking.UnLock(Rfms.Locking.LockType.CheckingAccountCheckRegister, parameters.CheckingAccount.CheckRegister);
							response = new AbstractMessageHandlerResponse("Accounting_BankingBankCharge", false, results.Item1);
						}
						else
						{
							Rfms.Database.DbLogon.RecordLocking.UnLock(Rfms.Locking.LockType.CheckingAccountCheckRegister, parameters.CheckingAccount.CheckRegister);
							// On a posting error, the messages in Item2 are returned in place of
							// the transaction data, with the response's boolean argument set to
							// true.
							response = new AbstractMessageHandlerResponse("Accounting_BankingBankCharge", true, new OperationResponseListJsonModel(results.Item2));
						}
					}
					else
					{
						response = new AbstractMessageHandlerResponse("Accounting_BankingBankCharge", new OperationResponseListJsonModel(true, "Problem getting lock for Check Register"));
					}
				}
				else
				{
					response = new AbstractMessageHandlerResponse("Accounting_BankingBankCharge", new OperationResponseListJsonModel(true, "Check Register already locked by another user"));
				}
			}
			else
			{
				response = new AbstractMessageHandlerResponse("Accounting_BankingBankCharge", new OperationResponseListJsonModel(true, "no parameters given"));
			}
			return response;
		}
		#endregion

		#region Void Check

		/// <summary>
		/// Method handler for the Accounting_BankingVoidCheck action
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_BankingVoidCheck(Newtonsoft.Json.Linq.JObject jObject)
		{
			//Create our response
			AbstractMessageHandlerResponse response = null;
			Tuple<BankingTransactionReturnData, OperationResponseList> results = null;

			//Get our parameters
			var voidCheckParameters = GetParameter<VoidCheckParametersJsonModel>(ParameterNames.VoidCheckParameters, jObject, null);

			// Voids a check through CheckWriting.Void. Unlike the bank charge, no register lock is
			// taken here, and there is no catch, so exceptions from Void leave the handler.
			if (voidCheckParameters != null)
			{
				// GetModel converts the JSON parameters into the model Void takes. Item2's error
				// state then decides between returning the transaction data in Item1 and returning
				// the error messages.
				results = CheckWriting.Void(voidCheckParameters.GetModel());

				if (!results.Item2.IsError)
				{
					response = new AbstractMessageHandlerResponse("Accounting_BankingVoidCheck", false, results.Item1);
				}
				else
				{
					response = new AbstractMessageHandlerResponse("Accounting_BankingVoidCheck", true, new OperationResponseListJsonModel(results.Item2));
				}
			}
			else
			{
				response = new AbstractMessageHandlerResponse("Accounting_BankingVoidCheck", new OperationResponseListJsonModel(true, "no parameters given"));
			}
			return response;
		}
		#endregion
		#endregion


	}
	#endregion
}
