/*
 * Handles the payable requests of the message API. Each [MessageHandlerMethod] reads its inputs
 * from the JObject through GetParameter, with a default for anything missing. It then loads or
 * builds a Payable, calls the business logic and wraps the outcome in an
 * AbstractMessageHandlerResponse: an error flag with an OperationResponseListJsonModel, or the
 * data. Locks and transactions go through the shared DbLogon: its RecordLocking, its Username and
 * its SqlCommand. A get with loadForDisplay hands the client a lockInfo, and the save, split and
 * order-link handlers check that entry with OwnLock before they change an existing payable.
 */
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic.Accounting.Checking;
using Rfms.BusinessLogic.Accounting.Payables;
using Rfms.Database;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.Locking;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.GridDataSources;
using Rfms.Model.Query;
using Rfms.Model.Types;
using Rfms.Resolvers;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace MeasureOrderEntryService.Model
{
	public partial class ModelMessageHandler : IMessageHandler
	{

		[MessageHandlerMethod]
		private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_PayableGetRecord(JObject jObject)
		{
			Rfms.Core.Api.AbstractMessageHandlerResponse returnResponse = null;
			// When IsGetDefaultParameters is set, the handler returns a null response before it
			// reads any parameter or touches the database.
			if (this.IsGetDefaultParameters)
			{
				return returnResponse;
			}
			// A seqNum of 0 is the default and means none was sent. getChildren and lockRecord go
			// straight to the Payable constructor. loadForDisplay only decides whether a record
			// lock is taken after the model is built.
			int seqNum = this.GetParameter<int>(ParameterNames.SeqNum, jObject, 0);
			bool getChildren = this.GetParameter<bool>(ParameterNames.GetChildren, jObject, false);
			bool lockRecord = this.GetParameter<bool>(ParameterNames.Lock, jObject, false);
			bool loadForDisplay = this.GetParameter<bool>(ParameterNames.LoadForDisplay, jObject, false);

			if (seqNum == 0)
			{
				returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableGetRecord", new OperationResponseListJsonModel(true, "No payable seqNum provided"));
			}
			else
			{
				ActsPay actsPay = ActsPay.Get(seqNum);
				if (actsPay == null)
				{
					returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableGetRecord", new OperationResponseListJsonModel(true, "Payable '" + seqNum + "' not found"));
				}
				else
				{
					var payable = new Payable(actsPay, getChildren, lockRecord, false);
					var accountCodes = new List<string>();
					var subAccountCodes = new List<string>();
					// Each detail line adds its account code and an "Act|Sub" key. For example,
					// Act "5000" with Sub "01" gives "5000" and "5000|01". Lines that share codes
					// add duplicates to these lists.
					foreach (var item in payable.PayableDetails)
					{
						accountCodes.Add(item.Act);
						subAccountCodes.Add(item.Act + "|" + item.Sub);
					}
					Dictionary<string, object> result = new Dictionary<string, object>();
					// The two code dictionaries and the store dictionary are built once per
					// request and passed into PayableJsonModel with the payable.
					var accountCodesDct = AccountCodeResolver.GetAccountCodesDct(accountCodes);
					var subAccountCodesDct = AccountCodeResolver.GetSubAccountCodesDct(subAccountCodes);
					var storesDct = StoreResolver.GetStoresDct();
					result.Add("Value", new PayableJsonModel(payable, storesDct, accountCodesDct, subAccountCodesDct));
					LockEntry newLockEntry = null;
					// The lock is taken only after the JSON model is built. If locking fails, that
					// model is dropped and only the error goes back. On success, lockInfo is added
					// next to "Value" so the client can return it as LockInfo to the save and edit
					// handlers. Either way this path returns early and skips the unlocked response
					// below.
					if (loadForDisplay)
					{
						newLockEntry = DbLogon.RecordLocking.Lock(payable, true).LockEntry;
						if (newLockEntry == null)
						{
							returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableGetRecord", new OperationResponseListJsonModel(true, "Could not lock payable: " + seqNum));
						}
						else
						{
							result.Add("lockInfo", new LockEntryJsonModel(newLockEntry));
							returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableGetRecord", false, result);
						}
						return returnResponse;
					}
					// Without loadForDisplay, the payable is returned with no lockInfo entry and
					// no display lock is taken here.
					returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableGetRecord", false, result);
				}
			}

			return returnResponse;
		}


		[MessageHandlerMethod]
		private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_PayableGetRecordBySupplierInvoiceNumber(JObject jObject)
		{
			// Same flow as Accounting_PayableGetRecord, but it finds the payable by supplier and
			// invoice number. It has no IsGetDefaultParameters short-circuit.
			Rfms.Core.Api.AbstractMessageHandlerResponse returnResponse = null;
			string supplier = this.GetParameter<string>(ParameterNames.Payable_Supplier, jObject, "");
			string invoiceNumber = this.GetParameter<string>(ParameterNames.InvoiceNumber, jObject, "");
			bool getChildren = this.GetParameter<bool>(ParameterNames.GetChildren, jObject, false);
			bool lockRecord = this.GetParameter<bool>(ParameterNames.Lock, jObject, false);
			bool loadForDisplay = this.GetParameter<bool>(ParameterNames.LoadForDisplay, jObject, false);


			// Both values are required, and a value of only whitespace counts as missing. For
			// example, supplier "ABC" with invoiceNumber " " takes the error branch.
			if (string.IsNullOrWhiteSpace(supplier) || string.IsNullOrWhiteSpace(invoiceNumber))
			{
				returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableGetRecord", new OperationResponseListJsonModel(true, "No payable supplier or invoice number provided"));
			}
			else
			{
				ActsPay actsPay = ActsPay.Get(supplier, invoiceNumber);
				if (actsPay == null)
				{
					returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableGetRecord", new OperationResponseListJsonModel(true, "Payable not found with Supplier: " + supplier + " and Invoice Number: " + invoiceNumber));
				}
				else
				{

					Payable payable = new Payable(actsPay, getChildren, lockRecord, false);
					List<string> accountCodes = new List<string>();
					List<string> subAccountCodes = new List<string>();
					foreach (PayableDetail item in payable.PayableDetails)
					{
						accountCodes.Add(item.Act);
						subAccountCodes.Add(item.Act + "|" + item.Sub);
					}

					Dictionary<string, object> result = new Dictionary<string, object>();
					Dictionary<string, string> accountCodesDct = AccountCodeResolver.GetAccountCodesDct(accountCodes);
					Dictionary<string, string> subAccountCodesDct = AccountCodeResolver.GetSubAccountCodesDct(subAccountCodes);
					Dictionary<int, StoreDisplay> storesDct = StoreResolver.GetStoresDct();
					result.Add("Value", new PayableJsonModel(payable, storesDct, accountCodesDct, subAccountCodesDct));
					LockEntry lockEntry = null;
					if (loadForDisplay)
					{

						lockEntry = DbLogon.RecordLocking.Lock(payable, true).LockEntry;
						if (lockEntry == null)
						{
							// No seqNum came with the request, so the lock error names the SeqNum
							// of the payable that was found.
							returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableGetRecord", new OperationResponseListJsonModel(true, "Could not lock payable: " + payable.SeqNum));
						}
						else
						{
							result.Add("lockInfo", new LockEntryJsonModel(lockEntry));
							returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableGetRecord", false, result);
						}
						return returnResponse;
					}
					returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableGetRecord", false, result);
				}
			}

			return returnResponse;
		}

		[MessageHandlerMethod]
		private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_PayableQuery(JObject jObject)
		{

			Rfms.Core.Api.AbstractMessageHandlerResponse returnResponse = null;

			// A missing or unreadable Find parameter yields the "No search parameters provided"
			// error and no query is run.
			PayableFindJsonModel findModel = GetParameter<PayableFindJsonModel>(ParameterNames.Find, jObject, null);
			if (findModel == null)
			{
				returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableQuery", new OperationResponseListJsonModel(true, "No search parameters provided"));
			}
			else
			{
				Rfms.Model.Find.PayableFind modelFromFindCriteria = findModel.GetModel();
				// For a SupplierOrDueDate search, the criteria are rebuilt from the supplier,
				// stores and flag type, and the due-date range always starts at Date.MinRfmsDate.
				// A given due-date To of D becomes MinRfmsDate..D, and no To becomes
				// MinRfmsDate..MaxRfmsDate. Any other criteria are dropped.
				if (modelFromFindCriteria.PayableFindType == Rfms.Model.Find.PayableFindType.SupplierOrDueDate)
				{
					modelFromFindCriteria = new Rfms.Model.Find.PayableFind
					{
						Supplier = modelFromFindCriteria.Supplier,
						DueDate = { From = Date.MinRfmsDate, To = ((modelFromFindCriteria.DueDate.To != null) ? modelFromFindCriteria.DueDate.To : Date.MaxRfmsDate) },
						Stores = modelFromFindCriteria.Stores,
						PayableFindType = modelFromFindCriteria.PayableFindType,
						FlagType = modelFromFindCriteria.FlagType
					};
				}

				// Each rebuild keeps PayableFindType, so no later check in this chain matches a
				// model that an earlier one rebuilt. A Supplier search keeps only the supplier.
				// Find types other than these three go through unchanged.
				if (modelFromFindCriteria.PayableFindType == Rfms.Model.Find.PayableFindType.Supplier)
				{
					modelFromFindCriteria = new Rfms.Model.Find.PayableFind
					{
						Supplier = modelFromFindCriteria.Supplier,
						PayableFindType = modelFromFindCriteria.PayableFindType
					};
				}
				// A Flag search keeps only the flag type, so supplier, stores and dates sent with
				// it are ignored.
				if (modelFromFindCriteria.PayableFindType == Rfms.Model.Find.PayableFindType.Flag)
				{
					modelFromFindCriteria = new Rfms.Model.Find.PayableFind
					{
						PayableFindType = modelFromFindCriteria.PayableFindType,
						FlagType = modelFromFindCriteria.FlagType
					};
				}
				List<PayableDataRowJsonModel> rows = new List<PayableDataRowJsonModel>();
				foreach (PayableDataRow item in PayableDataRow.List(modelFromFindCriteria))
				{
					rows.Add(new PayableDataRowJsonModel(item));
				}
				returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableQuery", false, rows);
				// The filter attached to the response is the rebuilt criteria, so the client sees
				// what was actually queried.
				returnResponse.AddFilter(modelFromFindCriteria);
			}

			return returnResponse;
		}

		[MessageHandlerMethod]
		private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_PayableSaveRecord(JObject jObject)
		{

			Rfms.Core.Api.AbstractMessageHandlerResponse returnResponse = null;

			PayableJsonModel payableModel = this.GetParameter<PayableJsonModel>(ParameterNames.ModelData, jObject, null);
			// With allowInvoiceNumberOverride, nothing is saved. SeqNum is zeroed before
			// GenerateModel, the payable is computed, and the projected figures are returned
			// instead (see the else branch below).
			bool allowInvoiceNumberOverride = this.GetParameter<bool>(ParameterNames.AllowInvoiceNumberOverride, jObject, false);
			if (allowInvoiceNumberOverride && payableModel != null)
			{
				payableModel.SeqNum = 0;
			}
			Payable payable = payableModel?.GenerateModel();
			LockEntry lockEntry = null;
			// A lock entry is read only for payables already in the database. A new payable is
			// saved with no lock.
			if (payable != null && payable.ExistsInDatabase)
			{
				LockEntryJsonModel lockInfo = this.GetParameter<LockEntryJsonModel>(ParameterNames.LockInfo, jObject, null);
				if (lockInfo != null)
				{
					lockEntry = lockInfo.GetModel();
				}
			}
			if (payable != null)
			{
				if (!allowInvoiceNumberOverride)
				{
					// OwnLock is called even for a new payable with a null entry, but its result
					// only matters when the payable exists. Saving an existing record needs the
					// lock sent back from the get handlers.
					OwnLockResults ownLockResults = DbLogon.RecordLocking.OwnLock(lockEntry, payable);
					if (!payable.ExistsInDatabase || ownLockResults.OwnLock)
					{
						// On success, the response is built from the payable object after Save. It
						// carries whatever Save set on it, not a reload.
						OperationResponseList operationResponseList = payable.Save(false);
						if (!operationResponseList.IsError)
						{
							returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableSaveRecord", false, new PayableJsonModel(payable));
						}
						else
						{
							returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableSaveRecord", true, new OperationResponseListJsonModel(operationResponseList));
						}
					}
					else
					{
						returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableSaveRecord", new OperationResponseListJsonModel(true, ownLockResults.ErrorMessage));
					}
				}
				else
				{
					// ModelData is read again, and five computed values from the generated payable
					// are copied onto it: projected check and discount amounts, invoice total, GST
					// included amount and days until due. The result is returned unsaved.
					PayableJsonModel projectedModel = this.GetParameter<PayableJsonModel>(ParameterNames.ModelData, jObject, null);
					if (projectedModel != null)
					{
						projectedModel.ProjectedCheckAmount = payable.ProjectedCheckAmount;
						projectedModel.ProjectedDiscountAmount = payable.ProjectedDiscountAmount;
						projectedModel.InvoiceTotal = payable.InvoiceTotal;
						projectedModel.GSTIncludedAmount = payable.GSTIncludedAmount;
						projectedModel.DaysUntilDue = payable.DaysUntilDue;
						returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableSaveRecord", false, projectedModel);
					}
				}
			}
			else
			{
				returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableSaveRecord", new OperationResponseListJsonModel(true, "No payable or error reading payable"));
			}
			return returnResponse;
		}

		[MessageHandlerMethod]
		private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_PayableMarkPaidOnline(JObject jObject)
		{
			Rfms.Core.Api.AbstractMessageHandlerResponse returnResponse = null;
			LockResults lockResultsForCheck = null;
			OperationResponseList operationResponseList = new OperationResponseList(ModelOperation.GetRecord, false, "Accounting_PayableMarkPaidOnline");
			// checkParameters may be null at this point. It is not checked until all payable locks
			// and the check-register lock have been tried. A missing PayableSeqNums gives an empty
			// list.
			CheckWritingParameters checkParameters = GetParameter<CheckWritingParametersJsonModel>(Rfms.Model.Query.ParameterNames.Parameters, jObject, null)?.GetModel();
			List<int> payableSeqNums = GetParameter<List<int>>(Rfms.Model.Query.ParameterNames.PayableSeqNums, jObject, new List<int>());
			List<int> paidSeqNums = new List<int>();
			List<PayableJsonModel> paidPayables = new List<PayableJsonModel>();
			List<LockResults> payableLocks = new List<LockResults>();
			bool lockFailed = false;
			try
			{


				// Every payable is locked first. A lock counts only when an entry came back,
				// OwnLock is true and its owner is the current DbLogon.Username. The loop does not
				// stop at a failure, so the response lists every payable that could not be locked.
				// Locks that were gained are kept in payableLocks for the finally block.
				foreach (int item in payableSeqNums)
				{
					LockResults lockResults = DbLogon.RecordLocking.Lock(LockType.Payable, item, null, null, true);
					if (lockResults.LockEntry != null && lockResults.OwnLock && lockResults.LockEntry.Owner == DbLogon.Username)
					{
						payableLocks.Add(lockResults);
					}
					else
					{
						operationResponseList.AddResults(LockResults.LockResultToMOR(lockResults));
						lockFailed = true;
					}
				}

				if (!lockFailed)
				{
					// The check register of the chosen checking account is locked only after all
					// payable locks succeed. When checkParameters is null, null is passed as the
					// register.
					lockResultsForCheck = DbLogon.RecordLocking.Lock(LockType.CheckRegister, checkParameters?.CheckingAccount.CheckRegister, null, null, true);
					if (lockResultsForCheck.OwnLock && lockResultsForCheck.LockEntry.Owner == DbLogon.Username)
					{
						if (checkParameters != null)
						{
							using (SqlCommand cmd = DbLogon.SqlCommand)
							{
								// All payables are marked inside one transaction. The first error
								// stops the loop and the whole set is rolled back, so either every
								// payable is marked paid online or none is.
								DbLogon.BeginTransation(cmd);
								try
								{
									foreach (int item in payableSeqNums)
									{
										// The run type is forced to OnlinePayment on the shared
										// parameters before each payable, whatever the client
										// sent.
										checkParameters.CheckRunType = BankAccountType.OnlinePayment;
										operationResponseList.AddResults(CheckWriting.MarkSinglePayablePaidOnline(item, checkParameters));
										if (operationResponseList.IsError)
										{
											break;
										}
										paidSeqNums.Add(item);
									}
									if (!operationResponseList.IsError)
									{
										DbLogon.Commit(cmd);
									}
									else
									{
										DbLogon.RollBack(cmd);
									}
								}
								catch (Exception e)
								{
									// An exception during marking rolls back and is turned into an
									// error result, so it reaches the error response below rather
									// than the outer catch.
									DbLogon.RollBack(cmd);
									operationResponseList.AddResult("Accounting_PayableMarkPaidOnline", e.Message);
								}
							}
							if (operationResponseList.IsError)
							{
								returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", true, new OperationResponseListJsonModel(operationResponseList));
							}
							else
							{
								// The paid payables are reloaded from the database so the response
								// shows their saved state.
								foreach (Payable paidPayable in Payable.List(paidSeqNums))
								{
									paidPayables.Add(new PayableJsonModel(paidPayable));
								}
								returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", false, paidPayables);
							}
						}
						else
						{
							returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", true, new OperationResponseListJsonModel(true, "Check writing parameters not provided"));
						}
					}
					else
					{
						returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", true, new OperationResponseListJsonModel(true, "Cannot lock check register"));
					}
				}
				else
				{
					returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", true, new OperationResponseListJsonModel(operationResponseList));
				}
			}
			catch (Exception e)
			{
				// This catches exceptions outside the transaction block, such as those from the
				// lock calls or from reloading the paid payables.
				returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableMarkPaidOnline", e);
			}
			finally
			{
				// Every lock taken in this call is released on every path: success, rollback, a
				// failed lock or an exception. This happens after the transaction has been
				// committed or rolled back.
				foreach (LockResults payableLock in payableLocks)
				{
					if (payableLock.LockEntry != null)
					{
						DbLogon.RecordLocking.UnLock(payableLock.LockEntry);
					}
				}
				if (lockResultsForCheck != null && lockResultsForCheck.LockEntry != null)
				{
					DbLogon.RecordLocking.UnLock(lockResultsForCheck.LockEntry);
				}
			}

			return returnResponse;
		}

		[MessageHandlerMethod]
		private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_PayableFlag(JObject jObject)
		{

			List<PayableDataRowJsonModel> rows = this.GetParameter<List<PayableDataRowJsonModel>>(ParameterNames.ModelData, jObject, new List<PayableDataRowJsonModel>());
			List<int> taggedSeqNums = new List<int>();
			List<int> untaggedSeqNums = new List<int>();
			// Rows with Tagged true go to taggedSeqNums, and rows with Tagged false or null go to
			// untaggedSeqNums. For example, rows 1:true, 2:false and 3:null give tagged [1] and
			// untagged [2, 3].
			foreach (PayableDataRowJsonModel item in rows)
			{
				if (item.Tagged.HasValue)
				{
					if (item.Tagged.Value)
					{
						taggedSeqNums.Add(item.SeqNum);
						continue;
					}
				}
				untaggedSeqNums.Add(item.SeqNum);
			}
			OperationResponseList operationResponseList = new OperationResponseList(ModelOperation.SetRecord, false, "Accounting_PayableFlag");
			using (SqlCommand cmd = DbLogon.SqlCommand)
			{
				// Both updates share one transaction. The untagged rows are flagged false first.
				// If that fails, the tagged step is skipped and everything is rolled back. An
				// empty list skips its call.
				DbLogon.BeginTransation(cmd);
				if (untaggedSeqNums.Count != 0)
				{
					operationResponseList.AddResults(Payable.FlagPayables(untaggedSeqNums, false));
				}
				if (!operationResponseList.IsError && taggedSeqNums.Count != 0)
				{
					operationResponseList.AddResults(Payable.FlagPayables(taggedSeqNums, true));
				}
				if (operationResponseList.IsError)
				{
					DbLogon.RollBack(cmd);
				}
				else
				{
					DbLogon.Commit(cmd);
				}
			}
			// The response always carries the whole result list, built the same way whether the
			// transaction committed or rolled back.
			return new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableFlag", new OperationResponseListJsonModel(operationResponseList));
		}

		[MessageHandlerMethod]
		private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_PayableGetInventory(JObject jObject)
		{
			Rfms.Core.Api.AbstractMessageHandlerResponse returnResponse = null;
			string supplier = this.GetParameter<string>(ParameterNames.Payable_Supplier, jObject, "");
			string invoiceNumber = this.GetParameter<string>(ParameterNames.InvoiceNumber, jObject, "");
			// A request must give both a supplier and an invoice number, and whitespace-only
			// values count as missing. The inventory on that invoice is returned wrapped in
			// PayableInventoryJsonModel.
			if (!string.IsNullOrWhiteSpace(supplier) && !string.IsNullOrWhiteSpace(invoiceNumber))
			{
				returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableGetInventory", false, new PayableInventoryJsonModel(Payable.InventoryOnPayable(supplier, invoiceNumber)));
			}
			else
			{
				returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableGetInventory", new OperationResponseListJsonModel(true, "Required information not supplied"));
			}

			return returnResponse;
		}


		[MessageHandlerMethod]
		private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_PayableSplitRecord(JObject jObject)
		{
			Rfms.Core.Api.AbstractMessageHandlerResponse returnResponse = null;
			int payableSeqNum = this.GetParameter<int>(ParameterNames.PayableSeqNum, jObject, 0);
			// The split fee defaults to 0.0. A missing NewInvoiceDate becomes Date.Now at the time
			// of the request.
			double splitFee = this.GetParameter<double>(ParameterNames.SplitFee, jObject, 0.0);
			Date newInvoiceDate = this.GetParameter<Date>(ParameterNames.NewInvoiceDate, jObject, Date.Now);
			LockEntryJsonModel lockInfo = this.GetParameter<LockEntryJsonModel>(ParameterNames.LockInfo, jObject, null);
			LockEntry lockEntry = null;
			if (lockInfo != null)
			{
				lockEntry = lockInfo.GetModel();
			}
			// The payable must exist, and the lockInfo the client sent must still own its lock.
			// With no lockInfo, a null entry goes to OwnLock, which then decides.
			Payable payable = Payable.Get(payableSeqNum, false, true, true);
			if (payable != null)
			{
				OwnLockResults ownLockResults = DbLogon.RecordLocking.OwnLock(lockEntry, payable);
				if (ownLockResults.OwnLock)
				{
					// Split gives its results as Item1 and two payables as Item2 and Item3. Only
					// when there are no errors are both payables returned, in the order Split gave
					// them.
					Tuple<OperationResponseList, Payable, Payable> split = new SplitPayable(payable, splitFee, newInvoiceDate).Split();
					OperationResponseList splitResults = split.Item1;
					if (!splitResults.IsError)
					{
						returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_RecurringPayableSaveRecord", false, new SplitPayableJsonModel(split.Item2, split.Item3));
					}
					else
					{
						returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_RecurringPayableSaveRecord", new OperationResponseListJsonModel(splitResults));
					}
				}
				else
				{
					// The lock error message is passed straight as the data with the error flag
					// set, not wrapped in an OperationResponseListJsonModel.
					returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_RecurringPayableSaveRecord", true, ownLockResults.ErrorMessage);
				}
			}
			else
			{
				returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_RecurringPayableSaveRecord", new OperationResponseListJsonModel(true, "Payable not found"));
			}

			return returnResponse;
		}

		[MessageHandlerMethod]
		private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_PayableApplyToOrder(JObject jObject)
		{
			Rfms.Core.Api.AbstractMessageHandlerResponse returnResponse = null;
			int payableSeqNum = this.GetParameter<int>(ParameterNames.PayableSeqNum, jObject, 0);
			int orderSeqNum = this.GetParameter<int>(ParameterNames.OrderSeqNum, jObject, 0);
			LockEntryJsonModel lockInfo = this.GetParameter<LockEntryJsonModel>(ParameterNames.LockInfo, jObject, null);
			LockEntry lockEntry = null;
			if (lockInfo != null)
			{
				lockEntry = lockInfo.GetModel();
			}
			Payable payable = Payable.Get(payableSeqNum, false, true, true);
			if (payable != null)
			{
				OwnLockResults ownLockResults = DbLogon.RecordLocking.OwnLock(lockEntry, payable);
				if (ownLockResults.OwnLock)
				{
					// The order is looked up from the OrderSeqNum parameter, which defaults to 0.
					// If no header is found, a null order is passed to LinkPayableToOrder, so that
					// case is left to LinkToOrder's own results.
					Header header = Header.Get(orderSeqNum);
					Order order = null;
					if (header != null)
					{
						order = new Order(header, false, false);
					}
					OperationResponseList operationResponseList = new LinkPayableToOrder(payable, order).LinkToOrder();
					if (!operationResponseList.IsError)
					{
						// The payable returned is the same instance handed to LinkPayableToOrder,
						// not a fresh read from the database.
						returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_RecurringPayableSaveRecord", false, new PayableJsonModel(payable));
					}
					else
					{
						returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_RecurringPayableSaveRecord", new OperationResponseListJsonModel(operationResponseList));
					}
				}
				else
				{
					returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableSaveRecord", true, ownLockResults.ErrorMessage);
				}
			}
			else
			{
				returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_RecurringPayableSaveRecord", new OperationResponseListJsonModel(true, "Payable not found"));
			}

			return returnResponse;
		}

		[MessageHandlerMethod]
		private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_PayableRemoveFromOrder(JObject jObject)
		{
			Rfms.Core.Api.AbstractMessageHandlerResponse returnResponse = null;
			int payableSeqNum = this.GetParameter<int>(ParameterNames.PayableSeqNum, jObject, 0);
			LockEntryJsonModel lockInfo = this.GetParameter<LockEntryJsonModel>(ParameterNames.LockInfo, jObject, null);
			LockEntry lockEntry = null;
			if (lockInfo != null)
			{
				lockEntry = lockInfo.GetModel();
			}
			Payable payable = Payable.Get(payableSeqNum, false, true, true);
			if (payable != null)
			{
				OwnLockResults ownLockResults = DbLogon.RecordLocking.OwnLock(lockEntry, payable);
				if (ownLockResults.OwnLock)
				{
					// Unlike the apply handler, the order comes from the payable's own
					// OrderAppliedTo and not from the request. A missing header again leaves the
					// order null for RemoveLinkToOrder.
					Header header = Header.Get(payable.OrderAppliedTo);
					Order order = null;
					if (header != null)
					{
						order = new Order(header, false, false);
					}
					OperationResponseList operationResponseList = new LinkPayableToOrder(payable, order).RemoveLinkToOrder();
					if (!operationResponseList.IsError)
					{
						returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_RecurringPayableSaveRecord", false, new PayableJsonModel(payable));
					}
					else
					{
						returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_RecurringPayableSaveRecord", new OperationResponseListJsonModel(operationResponseList));
					}
				}
				else
				{
					// As in the apply handler, a lock that is not owned returns OwnLock's message
					// directly as the data, with the error flag set.
					returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_PayableSaveRecord", true, ownLockResults.ErrorMessage);
				}
			}
			else
			{
				returnResponse = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_RecurringPayableSaveRecord", new OperationResponseListJsonModel(true, "Payable not found"));
			}

			return returnResponse;
		}
	}
}
