/*
 * Handles accounting requests that arrive as JSON objects: voiding payables, reading a supplier's
 * recent payable details, the discount-taken report, GST code lists, recurring payable
 * maintenance, checking account maintenance and check-run preparation. Handlers read their inputs
 * from the JObject through GetParameter, each read with its own default. They turn JSON models
 * into domain models, call the business layer, and wrap either a result payload or an
 * OperationResponseListJsonModel error in an AbstractMessageHandlerResponse labelled with the
 * handler's name. Record locks from DbLogon.RecordLocking guard voiding and check numbering.
 * Populating check numbers takes a check-run lock and then a check-table lock; on success it hands
 * both back to the caller instead of releasing them.
 */
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic.Accounting.Checking;
using Rfms.BusinessLogic.Accounting.Payables;
using Rfms.Core.Api;
using Rfms.Database;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.GridDataSources;
using Rfms.Locking;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using Rfms.Model.Query;
using Rfms.Model.Validation;
using System;
using System.Collections.Generic;
using Date = Rfms.Model.Types.Date;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        #region Accounting
        
        /// <summary>
        /// This method is used to void an existing payable
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns>AbstractMessageHandlerResponse</returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_PayableVoidRecord(JObject jObject)
        {

            // Every branch below assigns response exactly once, so the single return at the end
            // sends the outcome of whichever check failed first, or the voided payable.
            AbstractMessageHandlerResponse response = null;
            // Unlike the recurring payable handlers, seqNum 0 is not rejected up front; only the
            // result of the Payable lookup decides the not-found branch.
            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);
            bool showPosting = GetParameter<bool>(ParameterNames.ShowPosting, jObject, false);
            // The client may send back a lock entry it already holds. When none is sent, lockEntry
            // stays null and null is what OwnLock receives.
            LockEntryJsonModel lockEntryJsonModel = GetParameter<LockEntryJsonModel>(ParameterNames.LockEntry, jObject, null);
            LockEntry lockEntry = null;
            // Convert back into models
            if (lockEntryJsonModel != null)
            {
                lockEntry = lockEntryJsonModel.GetModel();
            }

            Payable payable = Payable.Get(seqNum);

            if (payable != null)
            {
                // Attempt to lock this payable for edit...
                OwnLockResults lockOwnership = DbLogon.RecordLocking.OwnLock(lockEntry, payable);

                // Voiding proceeds only when the caller owns the payable's lock. Otherwise the
                // error flag is set and the lock result's own ErrorMessage is returned.
                if (lockOwnership.OwnLock)
                {
                    // The second argument is passed as false and the last as null, while
                    // showPosting comes from the request. Item1 carries the voided record and
                    // Item2 the operation messages.
                    Tuple<VoidedPayable, OperationResponseList> operationResults = Rfms.BusinessLogic.Accounting.VoidPayable.Void(payable, false, showPosting, null);

                    OperationResponseList results = operationResults.Item2;
                    // Item1 is serialized only when Item2 reports no error. An error sends back
                    // the full response list and no voided payable.
                    if (!results.IsError)
                        response = new AbstractMessageHandlerResponse(
                            "Accounting_PayableVoidRecord",
                            false,
                            new VoidedPayableJsonModel(operationResults.Item1));
                    else
                        response = new AbstractMessageHandlerResponse(
                            "Accounting_PayableVoidRecord",
                            new OperationResponseListJsonModel(results));
                }
                else
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_PayableVoidRecord",
                        true,
                        lockOwnership.ErrorMessage);
            }
            else
                response = new AbstractMessageHandlerResponse(
                    "Accounting_PayableVoidRecord",
                    new OperationResponseListJsonModel(true, "Payable not found"));

            // Errors here surface through three paths with different payload shapes: a response
            // list, a lock message string, or a fixed not-found list.
            return response;
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_PayableGetLastAPDetailForSupplier(JObject jObject)
        {

            // Null until the supplier parameter is read. Every outcome below replaces it with
            // either the details list or an error list.
            AbstractMessageHandlerResponse response = null;
            // The supplier code is read from the Vendor parameter name, defaulting to null when
            // absent.
            var supplier = GetParameter<string>(ParameterNames.Vendor, jObject, null);
            // Null and empty supplier codes are both rejected before any lookup is made.
            if (!string.IsNullOrEmpty(supplier))
            {
                // A null list and an empty list are treated alike and both produce the "No payable
                // details found for supplier" error.
                List<PayableDetail> payableDetails = Payable.GetLastAPDetailsForSupplier(supplier);
                // Convert each item in list to JsonModel
                if (payableDetails != null && payableDetails.Count > 0)
                {
                    // The domain details are not sent directly. Each is wrapped in a
                    // PayableDetailJsonModel, keeping the order in which the lookup returned them.
                    List<PayableDetailJsonModel> payableDetailJsonModels = new List<PayableDetailJsonModel>();

                    foreach (PayableDetail payableDetail in payableDetails)
                    {
                        payableDetailJsonModels.Add(new PayableDetailJsonModel(payableDetail));
                    }
                    // The payload is the converted list itself, flagged as not an error.
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_PayableGetLastAPDetailForSupplier",
                        false,
                        payableDetailJsonModels);
                }
                else
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_PayableGetLastAPDetailForSupplier",
                        new OperationResponseListJsonModel(true, "No payable details found for supplier"));
            }
            else
                response = new AbstractMessageHandlerResponse(
                    "Accounting_PayableGetLastAPDetailForSupplier",
                    new OperationResponseListJsonModel(true, "No Supplier Given"));

            return response;
        }
        /// <summary>
        /// This method is used to list Payable Discount Taken records from the data source
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns>AbstractMessageHandlerResponse</returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_PayableDiscountTakenList(JObject jObject)
        {
            // Stays null only briefly. Validation success returns early from inside the try, and
            // every other path assigns an error response.
            AbstractMessageHandlerResponse response = null;
            // The try covers both the range validation and the report query, so any exception from
            // either becomes an error response carrying the exception.
            try
            {
                // Validate date range.
                var dateRange = GetParameter<ValueRange<Date>>(ParameterNames.DateRange, jObject,
                    null);
                // A missing DateRange parameter reaches ValidateDateRange as null. Whatever that
                // method reports decides whether the report runs.
                ValidationResultList v = ValueRange<Date>.ValidateDateRange(dateRange);

                if (!v.IsError)
                {
                    // The report rows are returned as domain objects without a JSON model wrapper,
                    // unlike most handlers in this class.
                    List<PayableDiscountTakenReport> discountTaken = PayableDiscountTakenReport.List(dateRange);
                    response = new AbstractMessageHandlerResponse("Accounting_PayableDiscountTakenList",
                        false,
                        discountTaken);
                    // Returning here skips the validation-error assignment that follows.
                    return response;

                }
                // Reached only when validation flagged an error. The validation messages become
                // the error text.
                response = new AbstractMessageHandlerResponse(
                    "Accounting_PayableDiscountTakenList",
                    new OperationResponseListJsonModel(true, v.Messages));
            }
            catch (Exception exc)
            {
                // Exceptions are caught broadly and turned into a response, so the caller gets an
                // error result instead of an exception.
                response = new AbstractMessageHandlerResponse("Accounting_PayableDiscountTakenList",
                    new OperationResponseListJsonModel(exc, "Error getting Payable Discount Taken List data")
                    );
            }

            // Holds the validation error response or the exception response; the success case has
            // already returned.
            return response;

        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GstCodeList(JObject jObject)
        {
            // Like the discount list, this handler takes no parameters from jObject, and failures
            // come back as a response.
            AbstractMessageHandlerResponse response = null;
            try
            {
                // The filtered GST code list is sent directly as the payload with no per-item JSON
                // conversion.
                List<GSTCodes> GstCodes = GSTCodes.ListFiltered();
                response = new AbstractMessageHandlerResponse("Accounting_GstCodeList",
                    false,
                    GstCodes);

            }
            catch (Exception exc)
            {
                // Any exception while listing becomes an error response carrying the exception and
                // a fixed message.
                response = new AbstractMessageHandlerResponse("Accounting_GstCodeList",
                    new OperationResponseListJsonModel(exc, "Error getting Gst Code List data")
                    );
            }

            return response;

        }

        /// <summary>
        /// Returns a recurring payable record
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_RecurringPayableGetRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // seqNum defaults to 0 when absent, and 0 is treated below as "not provided".
            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);
            // showDetails and showPosting only shape the Payable built from the template. They do
            // not affect the lookup.
            bool showDetails = GetParameter<bool>(ParameterNames.ShowDetails, jObject, false);
            bool showPosting = GetParameter<bool>(ParameterNames.ShowPosting, jObject, false);

            // The record is looked up only when seqNum is non-zero; 0 gets the "No recurring
            // payable seqNum provided" error.
            if (seqNum != 0)
            {
                RecurAP recurAP = RecurAP.Get(seqNum);

                if (recurAP != null)
                {
                    // The recurring template is turned into a Payable so it can share
                    // PayableJsonModel with ordinary payables.
                    Payable payable = new Payable(recurAP, showDetails, showPosting);
                    // For the client, MaximumRecurrence is moved into NumberRemaining and then
                    // blanked. For example, "12" arrives as NumberRemaining "12" with
                    // MaximumRecurrence "". Null, empty or whitespace-only values leave both
                    // fields as the constructor set them.
                    if (!String.IsNullOrWhiteSpace(payable.MaximumRecurrence))
                    {
                        payable.NumberRemaining = payable.MaximumRecurrence;
                        payable.MaximumRecurrence = "";
                    }
                    // The fourth argument is passed explicitly as null.
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_RecurringPayableGetRecord",
                        false,
                        new PayableJsonModel(payable),
                        null);
                }
                else
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_RecurringPayableGetRecord",
                        new OperationResponseListJsonModel(true, "Recurring payable '" + seqNum.ToString() + "' not found"));
            }
            else
                response = new AbstractMessageHandlerResponse(
                    "Accounting_RecurringPayableGetRecord",
                    new OperationResponseListJsonModel(true, "No recurring payable seqNum provided"));

            return response;
        }


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_RecurringPayableListRecords(JObject jObject)
        {
            // Every row from ListAll is converted, so the response carries all recurring payables
            // unfiltered. An empty source gives an empty list, not an error.
            List<RecurringPayableDataRowJsonModel> rows = new List<RecurringPayableDataRowJsonModel>();

            foreach (RecurringPayableDataRow row in RecurringPayableDataRow.ListAll())
                rows.Add(new RecurringPayableDataRowJsonModel(row));

            // This handler has no error branch; the row list is returned with the error flag
            // false.
            return new AbstractMessageHandlerResponse(
                "Accounting_RecurringPayableListRecords",
                false,
                rows);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_RecurringPayableQueryRecords(JObject jObject)
        {
            List<RecurringPayableDataRowJsonModel> rows = new List<RecurringPayableDataRowJsonModel>();
            // The filter defaults to an empty string and is upper-cased before Query receives it,
            // so the query sees "ABC" whether the client sent "abc" or "ABC".
            string filter = GetParameter<string>(ParameterNames.Filter, jObject, "").ToUpper();

            foreach (RecurringPayableDataRow row in RecurringPayableDataRow.Query(filter))
                rows.Add(new RecurringPayableDataRowJsonModel(row));

            // As with the full listing, no error branch exists here; an empty match list is still
            // a success.
            return new AbstractMessageHandlerResponse(
                "Accounting_RecurringPayableQueryRecords",
                false,
                rows);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_RecurringPayableCreatePayable(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // Keys of the recurring templates to turn into payables, read from the DbKeyList
            // parameter; null when absent.
            List<int> recurAPSeqNums = GetParameter<List<int>>(ParameterNames.DbKeyList, jObject, null);
            // The payable date is read under the DateRange parameter name but as a single Date,
            // not a range.
            Date payableDate = GetParameter<Date>(ParameterNames.DateRange, jObject, null);
            // One response list accumulates the results of every generated payable, so an error
            // from any one of them marks the whole operation as an error.
            OperationResponseList operationResponseList = new OperationResponseList(ModelOperation.Create, false, "Payable");
            List<PayableJsonModel> payableList = new List<PayableJsonModel>();

            // Each tuple pairs one template's operation results with the Payable produced from it.
            // The final false is passed through to RecurAPToPayables.
            foreach (Tuple<OperationResponseList, Payable> result in ExportPayable.RecurAPToPayables(recurAPSeqNums, payableDate, false))
            {
                // Results are merged before the payable is added, so errors from all templates are
                // collected before the check that follows.
                operationResponseList.AddResults(result.Item1);
                // A payable is added even when its own results hold an error. In that case the
                // list is discarded and only the merged errors are returned.
                payableList.Add(new PayableJsonModel(result.Item2));
            }

            // With three templates where only the second fails, no payables are returned at all;
            // the client gets the merged response list instead.
            if (!operationResponseList.IsError)
                response = new AbstractMessageHandlerResponse(
                    "Accounting_RecurringPayableCreatePayable",
                    false,
                    payableList);
            else
                response = new AbstractMessageHandlerResponse(
                    "Accounting_RecurringPayableCreatePayable",
                    new OperationResponseListJsonModel(operationResponseList));

            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_RecurringPayableSaveRecord(JObject jObject)
        {
            // Stays null until the JSON model and the generated payable are checked; each failure
            // assigns its own error text.
            AbstractMessageHandlerResponse response = null;

            PayableJsonModel payableJsonModel = GetParameter<PayableJsonModel>(ParameterNames.Payable, jObject, null);

            if (payableJsonModel != null)
            {
                // IsRecurring is forced to true before GenerateModel, so the saved record is
                // treated as recurring whatever flag the client sent.
                payableJsonModel.IsRecurring = true;

                // GenerateModel's result is checked for null separately from the missing-parameter
                // case, giving a distinct error message.
                Payable payable = payableJsonModel.GenerateModel();

                if (payable != null)
                {
                    // Save reports its outcome through the returned response list. The handler
                    // branches only on IsError.
                    OperationResponseList result = payable.Save();
                    
                    // On success the saved payable is re-serialized, so the client receives the
                    // model as it stands after Save.
                    if (!result.IsError)
                        response = new AbstractMessageHandlerResponse(
                            "Accounting_RecurringPayableSaveRecord",
                            false,
                            new PayableJsonModel(payable));
                    else
                        response = new AbstractMessageHandlerResponse(
                            "Accounting_RecurringPayableSaveRecord",
                            new OperationResponseListJsonModel(result));
                }
                else
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_RecurringPayableSaveRecord",
                        new OperationResponseListJsonModel(true, "error generating recurring payable"));
            }
            else
                response = new AbstractMessageHandlerResponse(
                    "Accounting_RecurringPayableSaveRecord",
                    new OperationResponseListJsonModel(true, "No recurring payable or error reading recurring payable"));

            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_RecurringPayableDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // seqNum defaults to 0, which is rejected below before any lookup or delete.
            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            if (seqNum != 0)
            {
                // The template is wrapped in a Payable, and that Payable's ExistsInDatabase, not a
                // null check, decides whether the record was found.
                Payable payable = new Payable(RecurAP.Get(seqNum));

                if (payable.ExistsInDatabase)
                {
                    // The Delete response list is returned on both success and failure, so the
                    // client reads IsError from it and gets no deleted record back.
                    OperationResponseList result = payable.Delete();
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_RecurringPayableDeleteRecord",
                        new OperationResponseListJsonModel(result));
                }
                else
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_RecurringPayableDeleteRecord",
                        new OperationResponseListJsonModel(true, "Recurring payable '" + seqNum.ToString() + "' not found"));
            }
            else
                response = new AbstractMessageHandlerResponse(
                    "Accounting_RecurringPayableDeleteRecord",
                    new OperationResponseListJsonModel(true, "No recurring payable seqNum provided"));

            return response;
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_CheckingAccountGetRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // seqNum defaults to 0 when missing, and 0 gets the "Incorrect seqNum provided."
            // error.
            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            if (seqNum != 0)
            {
                // A null lookup result becomes the "Record not found" error; a found account is
                // returned as a CheckingAccountJsonModel.
                CheckingAccount checkingAccount = CheckingAccount.Get(seqNum);

                if (checkingAccount != null)
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_CheckingAccountGetRecord",
                        false,
                        new CheckingAccountJsonModel(checkingAccount));
                else
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_CheckingAccountGetRecord",
                        new OperationResponseListJsonModel(true, "Record not found")
                        );
            }
            else
                response = new AbstractMessageHandlerResponse(
                    "Accounting_CheckingAccountGetRecord",
                    new OperationResponseListJsonModel(true, "Incorrect seqNum provided.")
                    );
            return response;
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_CheckingAccountSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The whole account arrives as a JSON model. A missing or unreadable parameter leaves
            // it null and gets the fixed error message.
            CheckingAccountJsonModel checkingAccountJsonModel = GetParameter<CheckingAccountJsonModel>(
                        ParameterNames.CheckingAccount, jObject, null);

            if (checkingAccountJsonModel != null)
            {
                // The domain model is built from the JSON and saved directly, with no existence
                // check beforehand.
                CheckingAccount checkingAccount = checkingAccountJsonModel.GenerateModel();
                OperationResponseList result = checkingAccount.Save();

                // On success the account is re-serialized after Save, so values Save set on the
                // model reach the client.
                if (!result.IsError)
                    response = new AbstractMessageHandlerResponse(
                    "Accounting_CheckingAccountSaveRecord",
                    false,
                    new CheckingAccountJsonModel(checkingAccount));
                else
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_CheckingAccountSaveRecord",
                        new OperationResponseListJsonModel(result));

            }
            else
                response = new AbstractMessageHandlerResponse(
                    "Accounting_CheckingAccountSaveRecord",
                    new OperationResponseListJsonModel(true, "No Checking Account record or error reading Checking Account record.")
                    );

            // Either the saved account or the Save errors; the null-parameter case has its own
            // message.
            return response;
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_CheckingGetCheckDateRangeForCheckRun(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            CheckingAccountJsonModel checkingAccountJsonModel = GetParameter<CheckingAccountJsonModel>(ParameterNames.CheckingAccount, jObject, null);

            // The number of days comes from the generic Int parameter and defaults to 0 when
            // absent.
            int numberOfDays = GetParameter<int>(ParameterNames.Int, jObject, 0);

            ValueRange<Date> checkDateRange = new ValueRange<Date>();
            if (checkingAccountJsonModel != null)
            {
                CheckingAccount checkingAccount = checkingAccountJsonModel.GenerateModel();
                // The range is computed from the account sent by the client via GenerateModel, not
                // from a fresh database read.
                checkDateRange = checkingAccount.GetCheckDateRangeForCheckRun(numberOfDays);

                // A null range is reported as "Error getting dates"; a non-null range is sent back
                // as the payload.
                if (checkDateRange != null)
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_CheckingGetCheckDateRangeForCheckRun",
                        false,
                        checkDateRange);
                else
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_CheckingGetCheckDateRangeForCheckRun",
                        new OperationResponseListJsonModel(true, "Error getting dates"));

            }
            return response;
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_CheckingCreateChecksFromPayableFlagList(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // Both inputs are optional at the JSON level. Only the check writing parameters are
            // required below.
            CheckWritingParametersJsonModel checkWritingParametersJsonModel = GetParameter<CheckWritingParametersJsonModel>(ParameterNames.CheckWritingParameters, jObject, null);

            List<int> apSeqNumList = GetParameter<List<int>>(ParameterNames.DbKeyList, jObject, null);

            // The null-conditional call leaves checkWritingParameters null when the JSON model is
            // missing, which routes to the "not provided" error.
            CheckWritingParameters checkWritingParameters = checkWritingParametersJsonModel?.GetModel();
            if (checkWritingParameters != null)
            {
                // Only a missing key list falls back to the payables currently flagged. An
                // explicit list, even an empty one, is used as sent.
                if (apSeqNumList == null)
                    apSeqNumList = Payable.GetFlaggedPayableSeqNums();

                // Item1 holds the created checks and Item2 the operation messages. Checks are
                // returned only when Item2 has no error.
                Tuple<List<Check>, OperationResponseList> createTuple = Check.CreateChecksFromAPFlagList(apSeqNumList, checkWritingParameters);

                if (!createTuple.Item2.IsError)
                {
                    List<CheckJsonModel> checkJsonModelList = new List<CheckJsonModel>();
                    // The checks are converted in the order CreateChecksFromAPFlagList returned
                    // them.
                    foreach (Check check in createTuple.Item1)
                        checkJsonModelList.Add(new CheckJsonModel(check));

                    response = new AbstractMessageHandlerResponse(
                        "Accounting_CheckingCreateChecksFromPayableFlagList",
                        false,
                        checkJsonModelList);
                }
                else
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_CheckingCreateChecksFromPayableFlagList",
                        new OperationResponseListJsonModel(createTuple.Item2));
            }
            else
                response = new AbstractMessageHandlerResponse(
                    "Accounting_CheckingCreateChecksFromPayableFlagList",
                    new OperationResponseListJsonModel(true, "Check writing parameters not provided"));

            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_CheckingPopulateCheckNumbers(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The null-conditional call turns a missing parameter into a null model, which routes
            // to the "Check writing parameters not provided" error.
            CheckWritingParameters checkWritingParameters = GetParameter<CheckWritingParametersJsonModel>(ParameterNames.CheckWritingParameters, jObject, null)?.GetModel();

            List<CheckJsonModel> checkJsonModelList = GetParameter<List<CheckJsonModel>>(ParameterNames.CheckList, jObject, null);

            // Filled only after both locks are held, so conversion errors from the JSON models
            // occur inside the locked section.
            List<Check> checkList = new List<Check>();

            if (checkWritingParameters != null)
            {
                if (checkJsonModelList != null)
                {

                    // A null result from IsLocked means no one else is setting check numbers. Any
                    // entry means another user's check run is active.
                    if (DbLogon.RecordLocking.IsLocked(LockType.SetCheckNumberLock) == null)
                    {
                        // The check-run lock is taken next. A null LockEntry on the result means
                        // it could not be obtained, and nothing has to be released.
                        LockEntry checkRunLock = DbLogon.RecordLocking.LockCheckRun(true, null).LockEntry;

                        if (checkRunLock != null)
                        {
                            // The check register table named by the account's CheckTableName must
                            // also be free. From here on, every failure releases the check-run
                            // lock first.
                            if (DbLogon.RecordLocking.IsLocked(LockType.CheckTable, checkWritingParameters.CheckingAccount.CheckTableName) == null)
                            {
                                // The check-table lock is the second lock. Both must be held
                                // before numbers are assigned, so two runs cannot number checks in
                                // the same register.
                                LockEntry checkRegisterLock = DbLogon.RecordLocking.Lock(LockType.CheckTable, checkWritingParameters.CheckingAccount.CheckTableName, null, null, true, null, false).LockEntry;
                                if (checkRegisterLock != null)
                                {
                                    // Declared outside the try so the result can be used after it.
                                    Tuple<SortedDictionary<int, Check>, OperationResponseList, EFTInformation> createTuple;
                                    // Any exception during conversion or numbering releases both
                                    // locks and is rethrown, so a failed run does not leave the
                                    // check run or register locked.
                                    try
                                    {
                                        /*Convert each item in list to model*/
                                        foreach (CheckJsonModel checkJsonModel in checkJsonModelList)
                                            checkList.Add(checkJsonModel.GetModel());

                                        // Item1 maps int keys to numbered checks, Item2 holds the
                                        // messages, and Item3 carries EFT information returned to
                                        // the client.
                                        createTuple = CheckWriting.PopulateCheckNumbers(checkList, checkWritingParameters);
                                    }
                                    catch (Exception)
                                    {
                                        // The check-run lock is released as SetCheckNumberLock
                                        // with RecordLocking.PROCESS_RUNNING, the same pair used
                                        // on every failure path in this method.
                                        DbLogon.RecordLocking.UnLock(LockType.SetCheckNumberLock, RecordLocking.PROCESS_RUNNING);
                                        DbLogon.RecordLocking.UnLock(LockType.CheckTable, checkWritingParameters.CheckingAccount.CheckTableName);
                                        throw;
                                    }

                                    // The checks are converted in the sorted key order of the
                                    // dictionary. The list is built before the error check but
                                    // sent only on success.
                                    List<CheckJsonModel> checkJsonResultList = new List<CheckJsonModel>();
                                    foreach (Check check in createTuple.Item1.Values)
                                        checkJsonResultList.Add(new CheckJsonModel(check));

                                    // On success neither lock is released here. Both are returned
                                    // as LockEntryJsonModel so the client holds them for the rest
                                    // of the check run.
                                    if (!createTuple.Item2.IsError)
                                    {
                                        PopulateCheckNumbersReturnData returnData = new PopulateCheckNumbersReturnData();
                                        returnData.Checks = checkJsonResultList;
                                        returnData.CheckRunLock = new LockEntryJsonModel(checkRunLock);
                                        returnData.CheckRegisterLock = new LockEntryJsonModel(checkRegisterLock);
                                        // The EFT information from the third tuple item is passed
                                        // through unchanged.
                                        returnData.EFTInformation = createTuple.Item3;

                                        response = new AbstractMessageHandlerResponse(
                                            "Accounting_CheckingPopulateCheckNumbers",
                                            false,
                                            returnData);
                                    }
                                    else
                                    {
                                        // A reported error in numbering releases both locks, in
                                        // the same order as the exception path, before the
                                        // messages are returned.
                                        DbLogon.RecordLocking.UnLock(LockType.SetCheckNumberLock, RecordLocking.PROCESS_RUNNING);
                                        DbLogon.RecordLocking.UnLock(LockType.CheckTable, checkWritingParameters.CheckingAccount.CheckTableName);
                                        response = new AbstractMessageHandlerResponse(
                                            "Accounting_CheckingPopulateCheckNumbers",
                                            new OperationResponseListJsonModel(createTuple.Item2));
                                    }

                                }
                                else
                                {
                                    // The register lock could not be obtained, so only the
                                    // check-run lock taken earlier is released.
                                    DbLogon.RecordLocking.UnLock(LockType.SetCheckNumberLock, RecordLocking.PROCESS_RUNNING);
                                    response = new AbstractMessageHandlerResponse(
                                        "Accounting_CheckingPopulateCheckNumbers",
                                        new OperationResponseListJsonModel(true, "Problem getting check register lock"));
                                }
                            }
                            else
                            {
                                // Another user holds this account's check register, so the
                                // check-run lock just taken is given back before reporting.
                                DbLogon.RecordLocking.UnLock(LockType.SetCheckNumberLock, RecordLocking.PROCESS_RUNNING);
                                response = new AbstractMessageHandlerResponse(
                                    "Accounting_CheckingPopulateCheckNumbers",
                                    new OperationResponseListJsonModel(true, "Check register already locked by another user")
                                    );
                            }
                        }
                        else
                            response = new AbstractMessageHandlerResponse(
                                "Accounting_CheckingPopulateCheckNumbers",
                                new OperationResponseListJsonModel(true, "Check Process Locked"));
                    }
                    else
                        response = new AbstractMessageHandlerResponse(
                            "Accounting_CheckingPopulateCheckNumbers",
                            new OperationResponseListJsonModel(true, "Check run already locked by another user")
                            );
                }
                else
                    response = new AbstractMessageHandlerResponse(
                        "Accounting_CheckingPopulateCheckNumbers",
                        new OperationResponseListJsonModel(true, "Checks not provided"));
            }
            else
                response = new AbstractMessageHandlerResponse(
                    "Accounting_CheckingPopulateCheckNumbers",
                    new OperationResponseListJsonModel(true, "Check writing parameters not provided"));

            // On success the caller receives the numbered checks together with both live lock
            // entries.
            return response;
        }
        #endregion

    }

}
