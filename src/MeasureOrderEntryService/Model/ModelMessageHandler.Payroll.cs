/*
 * Handlers on a partial message-handler class that answer payroll requests: departments,
 * deductions, per-worker local and state tax records, prepare pay, payroll check detection and tax
 * form parameters. Each handler reads its inputs from the incoming JObject through GetParameter,
 * whose defaults (0, null or an empty string) the handler then treats as invalid input. It loads,
 * saves, deletes or locks domain objects and wraps either the result or an error in an
 * AbstractMessageHandlerResponse tagged with a handler name. Errors use either a (name, true,
 * message) form or an OperationResponseListJsonModel form. Prepare pay shares a lock flag kept in
 * the system payroll settings.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

using Rfms.Core.Api;
using Rfms.Database;
using Rfms.Model;
using Rfms.Model.Query;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.Model.Common;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.Locking;
using Rfms.Model.Types;
using Rfms.Contexts.Payroll;
using Rfms.BusinessLogic.Payroll.APTaxForm;
using Rfms.BusinessLogic.Payroll.TaxFormGeneration;
using Rfms.JsonModel.BusinessLogic.Payroll.TaxFormGeneration;
using Rfms.Model.Common.Payroll;
using Rfms.Model.Common.PersonnelManagement;
using Rfms.BusinessLogic.Payroll.PreparePay;
using Rfms.BusinessLogic.Payroll.JsonModel;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        #region Payroll MessageHandlerMethods
        /// <summary>
        /// Saves a department sent as a JSON model. The model becomes a PersonnelDept through
        /// GenerateModel and is saved. On success the saved object is returned, wrapped again as a
        /// PersonnelDeptJsonModel; otherwise the save's response list is returned as the error
        /// payload.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_DepartmentSave(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            // A missing model comes back as null, which leads to the "Invalid seqnum" error at the
            // end of the method.
            PersonnelDeptJsonModel loPersonnelDeptJsonModel = GetParameter<PersonnelDeptJsonModel>(ParameterNames.Model, jObject, null);

            if (loPersonnelDeptJsonModel != null)
            {
                // If GenerateModel returns null for a non-null JSON model, no save is tried and
                // the reply is "Could not find department".
                PersonnelDept loPersonnelDept = loPersonnelDeptJsonModel.GenerateModel();

                if (loPersonnelDept != null)
                {
                    OperationResponseList loOperationResponseList = loPersonnelDept.Save();
                    // Holding the response list and the department together lets the success
                    // branch read the saved object from ResultObject and the failure branch read
                    // ResponseList from one holder.
                    OperationResults<PersonnelDept> loOperationResults = new OperationResults<PersonnelDept>(loOperationResponseList, loPersonnelDept);
                    // Both a null response list and one flagged IsError lead to the error branch,
                    // so success requires an actual, non-error save response.
                    if (loOperationResponseList != null && !loOperationResponseList.IsError)
                    {
                        foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentSave", false, new PersonnelDeptJsonModel(loOperationResults.ResultObject));
                    }
                    else
                    {
                        foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentSave", new OperationResponseListJsonModel(loOperationResults.ResponseList));
                    }
                }
                else
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentSave", new OperationResponseListJsonModel(true, "Could not find department"));
                }
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentSave", new OperationResponseListJsonModel(true, "Invalid seqnum"));
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Returns every department from PersonnelDept.GetAll, each wrapped in a
        /// PersonnelDeptJsonModel in the order the list gives them; the jObject argument is not
        /// read.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_DepartmentList(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            List<PersonnelDept> loDepartments = PersonnelDept.GetAll();

            // An empty list still counts as success and yields an empty array; only a null list is
            // reported as a retrieval error.
            if (loDepartments != null)
            {
                List<PersonnelDeptJsonModel> loPersonnelDeptJsonModels = new List<PersonnelDeptJsonModel>();
                foreach (PersonnelDept loPersonnelDept in loDepartments)
                {
                    loPersonnelDeptJsonModels.Add(new PersonnelDeptJsonModel(loPersonnelDept));
                }
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", false, loPersonnelDeptJsonModels);
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "could not retrieve departments");
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Moves a worker to another department by loading the worker's PersonnelMulti record,
        /// setting its DeptSeqNum and saving it. Both sequence numbers must be positive, and the
        /// target department must exist and not be inactive. The reply carries a plain text message
        /// rather than the saved record.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_DepartmentReassign(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            // GetParameter falls back to 0 when a value is absent, so the check below rejects
            // missing, zero and negative ids alike; for example SeqNum 12 with no DeptSeqNum gives
            // "Invalid seqnums".
            int liPersonnelSeqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);
            int liDeptSeqNum = GetParameter<int>(ParameterNames.DeptSeqNum, jObject, 0);

            if (liPersonnelSeqNum > 0 && liDeptSeqNum > 0)
            {
                // The department is loaded before the worker, so a bad department is reported
                // without touching personnel data.
                PersonnelDept loPersonnelDept = PersonnelDept.Get(liDeptSeqNum);
                // Inactive departments are rejected the same way as missing ones, so no worker can
                // be assigned to one through this handler.
                if (loPersonnelDept != null && !loPersonnelDept.Inactive)
                {
                    // The worker's record is found by personnel sequence number, not by the
                    // PersonnelMulti record's own id.
                    PersonnelMulti loPersonnelMulti = PersonnelMulti.GetByPersonnelSeqNum(liPersonnelSeqNum);
                    // Stays null when there is no PersonnelMulti to save; the response block below
                    // uses this to tell "Did not receive save response" apart from a real save
                    // result.
                    OperationResponseList loOperationResponseList = null;
                    if (loPersonnelMulti != null)
                    {
                        // The id is taken from the loaded department object rather than straight
                        // from the request value.
                        loPersonnelMulti.DeptSeqNum = loPersonnelDept.SeqNum;
                        loOperationResponseList = loPersonnelMulti.Save();
                    }

                    #region Response Handling
                    // Outcomes are sorted after the save: no worker record, a save result that
                    // succeeded or failed, or a save that returned no response list at all.
                    if (loPersonnelMulti == null)
                    {
                        foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "Invalid personnel");
                    }
                    else if (loOperationResponseList != null)
                    {
                        if (!loOperationResponseList.IsError)
                        {
                            foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", false, "Save was successful");
                        }
                        else
                        {
                            foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "Save was not successful");
                        }
                    }
                    else
                    {
                        foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "Did not receive save response");
                    }
                    #endregion
                }
                else
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "Invalid department");
                }
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "Invalid seqnums");
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Takes a record lock on a department through DbLogon.RecordLocking with
        /// LockType.Department. Only a result whose OwnLock is true counts as success. A non-null
        /// result without it is reported as "Could not lock record", and a null result as an error
        /// during the attempt.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_DepartmentLock(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            int liDepartmentSeqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            // Pairs with Payroll_DepartmentUnlock, which releases with the same LockType and a
            // department object loaded by the same sequence number.
            if (liDepartmentSeqNum > 0)
            {
                PersonnelDept loPersonnelDept = PersonnelDept.Get(liDepartmentSeqNum);
                if (loPersonnelDept != null)
                {
                    // The lock is keyed on the loaded PersonnelDept object, so a sequence number
                    // with no department never reaches the locking call.
                    LockResults loLockResults = DbLogon.RecordLocking.Lock(LockType.Department, loPersonnelDept);
                    if (loLockResults != null)
                    {
                        if (loLockResults.OwnLock)
                        {
                            foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", false, "Lock successful");
                        }
                        else
                        {
                            foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "Could not lock record");
                        }
                    }
                    else
                    {
                        foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "Error while attempting to lock record");
                    }
                }
                else
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "could not find department");
                }
            }
            else
            {
                // A non-positive sequence number gives the same text as a refused lock, so callers
                // can't tell the two apart by message alone.
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "Could not lock record");
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Releases the department lock taken by Payroll_DepartmentLock. The department is reloaded
        /// by sequence number so that UnLock receives the same kind of object that Lock did.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_DepartmentUnlock(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            int liDepartmentSeqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            if (liDepartmentSeqNum > 0)
            {
                PersonnelDept loPersonnelDept = PersonnelDept.Get(liDepartmentSeqNum);
                if (loPersonnelDept != null)
                {
                    // UnLock returns a bool, and that value maps directly to the success or
                    // failure message; there is no separate error case as there is for locking.
                    if (DbLogon.RecordLocking.UnLock(LockType.Department, loPersonnelDept))
                    {
                        foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", false, "unlock successful");
                    }
                    else
                    {
                        foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "unlock was not successful");
                    }
                }
                else
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "could not find department");
                }
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "invalid seqnum");
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Returns the local tax record for one worker, looked up by personnel sequence number
        /// rather than by the record's own id.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_LocalTaxRateGet(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            int liPersonnelSeqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            if (liPersonnelSeqNum > 0)
            {
                // A null lookup and a non-positive id produce the same error text, differing only
                // in the case of the first letter.
                PersonnelLocal loPersonnelLocal = PersonnelLocal.GetByPersonnelSeqNum(liPersonnelSeqNum);

                if (loPersonnelLocal != null)
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_LocalTaxRateGet", false, new PersonnelLocalJsonModel(loPersonnelLocal));
                }
                else
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_LocalTaxRateGet", new OperationResponseListJsonModel(true, "could not retrieve Local Tax Rate"));
                }
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_LocalTaxRateGet", new OperationResponseListJsonModel(true, "Could not retrieve Local Tax Rate"));
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Runs prepare pay for the workers selected by the request's parameters and returns one
        /// PreparePayrollJsonModel per resulting PreparePayroll. The shared IsPreparePayLocked flag
        /// in the system payroll settings is set for the run. A request that finds it already set
        /// gets "prepare pay is locked by another run" instead of starting a second run.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_PreparePayroll(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;
            PreparePayParametersJsonModel loPreparePayParam = GetParameter<PreparePayParametersJsonModel>(ParameterNames.Model, jObject, null);

            if (loPreparePayParam != null)
            {
                // A null result from GenerateModel is reported as a deserialization problem,
                // separately from a missing parameter object.
                PreparePayParameters loParameters = loPreparePayParam.GenerateModel();
                if (loParameters != null)
                {
                    // Only a request that finds the flag clear claims it; any other request
                    // returns at once without clearing existing pay or preparing anything.
                    if (DbLogon.SystemConfiguration.PayrollSettings.IsPreparePayLocked == false)
                    {
                        DbLogon.SystemConfiguration.PayrollSettings.IsPreparePayLocked = true;

                        OperationResponseList foOpResponse = null;
                        // With reset allowed, existing pay up to the period end date is cleared
                        // for the selected workers first. Prepare pay then runs on that same
                        // worker list with the YTD adjustment, paid end date and provider posting
                        // options. Without reset, the whole parameters object goes to the other
                        // PreparePayroll.Get overload.
                        if (loParameters.IsOkToResetExistingPayDate == true)
                        {
                            // The worker list is fetched once and shared by the clear step and the
                            // prepare step, so both act on the same set of workers.
                            List<Personnel> loPersonnel = Personnel.Get(loParameters);
                            foOpResponse = Personnel.ClearExistingPay(loPersonnel, loParameters.PeriodEndDate);
                            if (foOpResponse.IsError == false)
                            {
                                foOpResponse = Rfms.BusinessLogic.Payroll.PreparePay.PreparePayroll.Get(loPersonnel, loParameters.AdjustYTD, loParameters.PaidEndDate, loParameters.IsPostingProviderRecords, loParameters.ProviderPostOrder);
                            }
                            else
                            {
                                // Setting the response here marks the run as failed; the two
                                // checks below test for a null response, so they leave this error
                                // in place.
                                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_PreparePayroll", new OperationResponseListJsonModel(foOpResponse));
                            }
                        }
                        else
                        {
                            foOpResponse = Rfms.BusinessLogic.Payroll.PreparePay.PreparePayroll.Get(loParameters);
                        }
                        // Example: if clearing succeeds but PreparePayroll.Get returns IsError,
                        // the response is still null, so this branch wraps that error list. If
                        // both steps succeed, the next branch converts foOpResponse.Model instead.
                        if (foMessageHandlerResponse == null && foOpResponse.IsError)
                        {
                            foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_PreparePayroll", new OperationResponseListJsonModel(foOpResponse));
                        }
                        else if (foMessageHandlerResponse == null)
                        {
                            // The model is cast with as, so a Model that is not a
                            // List<PreparePayroll> reaches ToJsonModel as null.
                            List<PreparePayrollJsonModel> loPrepPaylistOfPayrolls = PreparePayrollJsonModel.ToJsonModel(foOpResponse.Model as List<PreparePayroll>);
                            foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_PreparePayroll", false, loPrepPaylistOfPayrolls);
                        }
                        // Cleared after a response has been chosen on every branch above, so the
                        // next request can claim the flag and start a run.
                        DbLogon.SystemConfiguration.PayrollSettings.IsPreparePayLocked = false;
                    }
                    else
                    {
                        foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_PreparePayroll", true, "prepare pay is locked by another run");
                    }
                }
                else
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_PreparePayroll", true, "encounted a problem deserializing the json request");
                }
            }
            else
            {

                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_PreparePayroll", true, "PreparePayrollParameters was null");
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Passes the pay date and user name to Personnel.DoesWorkerHaveMatchingPayDate and returns
        /// its result as the success payload.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse DoRecordsWithPayDateExist(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            Date loPayDate = GetParameter<Date>(ParameterNames.PayDate, jObject, null);
            // The default is an empty string, and IsNullOrWhiteSpace below rejects it along with
            // names made only of spaces.
            string lsUserName = GetParameter<string>(ParameterNames.UserName, jObject, "");

            // The pay date is checked before the user name, so a request missing both reports
            // "Paydate was invalid".
            if (loPayDate != null)
            {
                if (!string.IsNullOrWhiteSpace(lsUserName))
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("DoRecordsWithPayDateExist", false, Personnel.DoesWorkerHaveMatchingPayDate(loPayDate, lsUserName));
                }
                else
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("GetPreparePayParameters", new OperationResponseListJsonModel(true, "Username was invalid"));
                }
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("GetPreparePayParameters", new OperationResponseListJsonModel(true, "Paydate was invalid"));
            }
            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Decides whether a banking row is a payroll check for the given payee by calling
        /// PayHistory.IsPayrollCheck; the boolean result is returned as the payload.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse PayRollService_IsPayrollCheck(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;
            string lsPayee = GetParameter<string>(ParameterNames.Payee, jObject, null);
            BankingDataRowJsonModel loBankingDataRowJsonModel = GetParameter<BankingDataRowJsonModel>(ParameterNames.BankingDataRow, jObject, null);

            // Only null is rejected here; an empty payee string passes on to IsPayrollCheck.
            if (null != lsPayee && null != loBankingDataRowJsonModel)
            {
                bool lbIsPayrollCheck = PayHistory.IsPayrollCheck(loBankingDataRowJsonModel, lsPayee);
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("PayRollService_IsPayrollCheck", false, lbIsPayrollCheck);
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("PayRollService_IsPayrollCheck", new OperationResponseListJsonModel(true,
                    "Incorrect parameters unable to determine check"));
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Loads one deduction by its sequence number and returns it as a DeductionsJsonModel, or
        /// an error list when the id is not positive or nothing is found.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_DeductionGet(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            int liDeductionSeqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            if (liDeductionSeqNum > 0)
            {
                Deductions loDeductions = Deductions.Get(liDeductionSeqNum);

                if (loDeductions != null)
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DeductionGet", false, new DeductionsJsonModel(loDeductions));
                }
                else
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DeductionGet", new OperationResponseListJsonModel(true, "could not retrieve Deduction"));
                }
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DeductionGet", new OperationResponseListJsonModel(true, "Could not retrieve Deduction"));
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Deletes a deduction found by sequence number. Unlike the save handlers, success returns
        /// the delete's response list rather than the deleted object. Failure returns the same list
        /// through the error constructor.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_DeductionDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            int liDeductionSeqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            if (liDeductionSeqNum > 0)
            {
                Deductions loDeductions = Deductions.Get(liDeductionSeqNum);
                if (loDeductions != null)
                {
                    // The deduction is loaded first so that Delete is called on an existing
                    // object; a missing one gives "Could not find Deduction".
                    OperationResponseList loOperationResponseList = loDeductions.Delete();
                    OperationResults<Deductions> loOperationResults = new OperationResults<Deductions>(loOperationResponseList, loDeductions);
                    // Both branches send the same ResponseList. The success branch uses the (name,
                    // false, payload) constructor and the failure branch the two-argument error
                    // constructor, so only the error marking differs.
                    if (loOperationResponseList != null && !loOperationResponseList.IsError)
                    {
                        foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DeductionDelete", false, new OperationResponseListJsonModel(loOperationResults.ResponseList));
                    }
                    else
                    {
                        foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DeductionDelete",
                            new OperationResponseListJsonModel(loOperationResults.ResponseList));
                    }
                }
                else
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DeductionDelete", new OperationResponseListJsonModel(true, "Could not find Deduction"));
                }
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DeductionDelete", new OperationResponseListJsonModel(true, "Invalid seqnum"));
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Same flow as Payroll_DepartmentSave, applied to deductions: GenerateModel, then Save,
        /// then either the saved object or the save's response list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_DeductionSave(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            DeductionsJsonModel loDeductionsJsonModel = GetParameter<DeductionsJsonModel>(ParameterNames.Model, jObject, null);

            if (loDeductionsJsonModel != null)
            {
                // A null result from GenerateModel is reported as "Could not find Deduction",
                // while a missing JSON model is reported as "Invalid seqnum".
                Deductions loDeductions = loDeductionsJsonModel.GenerateModel();

                if (loDeductions != null)
                {
                    OperationResponseList loOperationResponseList = loDeductions.Save();
                    OperationResults<Deductions> loOperationResults = new OperationResults<Deductions>(loOperationResponseList, loDeductions);
                    if (loOperationResponseList != null && !loOperationResponseList.IsError)
                    {
                        foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DeductionSave", false, new DeductionsJsonModel(loOperationResults.ResultObject));
                    }
                    else
                    {
                        foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DeductionSave",
                            new OperationResponseListJsonModel(loOperationResults.ResponseList));
                    }
                }
                else
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DeductionSave", new OperationResponseListJsonModel(true, "Could not find Deduction"));
                }
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DeductionSave", new OperationResponseListJsonModel(true, "Invalid seqnum"));
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Lists deductions that match a find model. The JSON find model is converted with
        /// GetModel, passed to Deductions.List, and the results are converted back with
        /// DeductionsJsonModel.ToJsonModel.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_DeductionList(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            DeductionFindJsonModel loDeductionFindJsonModel = GetParameter<DeductionFindJsonModel>(ParameterNames.Find, jObject, null);

            if (loDeductionFindJsonModel != null)
            {
                // The list call is not null-checked here, so whatever Deductions.List returns goes
                // straight into the conversion.
                List<DeductionsJsonModel> loDeductionsJsonModels = DeductionsJsonModel.ToJsonModel(Deductions.List(loDeductionFindJsonModel.GetModel()));
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", false, loDeductionsJsonModels);
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_DepartmentList", true, "could not retrieve Deduction");
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Returns all state tax records for one worker; the lookup returns a list, and an empty
        /// list is still a success while a null one is an error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_StateTaxRateGet(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            int liPersonnelSeqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            if (liPersonnelSeqNum > 0)
            {
                List<PersonnelState> loPersonnelStates = PersonnelState.GetByPersonnelSeqNum(liPersonnelSeqNum);

                if (loPersonnelStates != null)
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_StateTaxRateGet", false, PersonnelStateJsonModel.ToJsonModel(loPersonnelStates));
                }
                else
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_StateTaxRateGet", new OperationResponseListJsonModel(true, "could not retrieve State Tax Rate"));
                }
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_StateTaxRateGet", new OperationResponseListJsonModel(true, "Could not retrieve State Tax Rate"));
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Searches state tax records with a find model, using the same convert, query and
        /// convert-back steps as Payroll_DeductionList.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_StateTaxRateList(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            StateTaxRateFindJsonModel loStateTaxRateFindJsonModel = GetParameter<StateTaxRateFindJsonModel>(ParameterNames.Find, jObject, null);

            if (loStateTaxRateFindJsonModel != null)
            {
                List<PersonnelStateJsonModel> loPersonnelStateJsonModels = PersonnelStateJsonModel.ToJsonModel(PersonnelState.List(loStateTaxRateFindJsonModel.GetModel()));
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_StateTaxRateList", false, loPersonnelStateJsonModels);
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_StateTaxRateList", true, "could not retrieve State Tax Rate");
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Builds the AP tax form generation parameters from a new PayrollDbContext and a Date made
        /// with its parameterless constructor; the request body is not read.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_TaxFormAPGenerateParametersGet(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;
            // Each call creates its own context instead of sharing one across handlers.
            PayrollDbContext loContext = new PayrollDbContext();
            Date loDate = new Date();
            TaxFormAPGenerationParametersJsonModel loTaxFormAPGenerationParametersJsonModel =
                new TaxFormAPGenerationParametersJsonModel(TaxFormAPGenerationParameters.Get(loContext,loDate));
            if(loTaxFormAPGenerationParametersJsonModel!=null)
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_TaxFormAPGenerateParametersGet", false, loTaxFormAPGenerationParametersJsonModel);
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_TaxFormAPGenerateParametersGet", true, "Unable to retrieve AP TaxForm parameters.");
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Works like the AP parameters handler, but for the general tax form parameters, which
        /// take only the context and no date.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_TaxFormGenerateParametersGet(JObject jObject)
        {
            AbstractMessageHandlerResponse foMessageHandlerResponse = null;
            PayrollDbContext loContext = new PayrollDbContext();
            TaxFormGenerationParametersJsonModel loTaxFormGenerationParametersJsonModel =
                new TaxFormGenerationParametersJsonModel(TaxFormGenerationParameters.Get(loContext));
            if (loTaxFormGenerationParametersJsonModel != null)
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_TaxFormGenerateParametersGet", false, loTaxFormGenerationParametersJsonModel);
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_TaxFormGenerateParametersGet", true, "Unable to retrieve TaxForm parameters.");
            }

            return foMessageHandlerResponse;
        }

        /// <summary>
        /// Fetches one AP tax form through the payroll context's TaxFormAPRepository by sequence
        /// number and returns it as a TaxFormAPJsonModel.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_APTaxFormGet(JObject jObject)
        {

            AbstractMessageHandlerResponse foMessageHandlerResponse = null;

            int liTaxFormAPSeqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            if (liTaxFormAPSeqNum > 0)
            {
                IPayrollDBContext loPayrollContext = new PayrollDbContext();

                TaxFormAP loTaxFormAp = loPayrollContext.TaxFormAPRepository.Get(liTaxFormAPSeqNum);
                // The JSON model is built before the null check, so its constructor runs even when
                // no form was found; only a non-null form is returned to the caller.
                TaxFormAPJsonModel loTaxFormAPJsonModel = new TaxFormAPJsonModel(loTaxFormAp);

                if (loTaxFormAp != null)
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_APTaxFormGet", false, loTaxFormAPJsonModel);
                }
                else
                {
                    foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_APTaxFormGet", new OperationResponseListJsonModel(true, "could not retrieve APTaxForm"));
                }
            }
            else
            {
                foMessageHandlerResponse = new AbstractMessageHandlerResponse("Payroll_APTaxFormGet", new OperationResponseListJsonModel(true, "Could not retrieve APTaxForm"));
            }

            return foMessageHandlerResponse;
        }
        #endregion
    }
}
