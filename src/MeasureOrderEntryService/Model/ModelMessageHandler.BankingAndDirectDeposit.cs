/*
 * Answers client messages for banking and direct-deposit work: each handler marked with
 * MessageHandlerMethod reads its inputs from the incoming JObject through GetParameter, builds or
 * loads a model, calls into the model or business layer and wraps the outcome in an
 * AbstractMessageHandlerResponse named after the handler. Deposit, transfer and single-check
 * posting first ask whether the check register is locked, then take the lock, post, and release
 * it, so only one poster works on a register at a time. Queries and reports turn model rows into
 * JSON models or, when asked, into CSV output. Reconciliation is split across start, save-state
 * and finish messages that hand a BankReconcile object to the client and back, while the
 * direct-deposit handlers get, save, delete and list EBUSI and ESetup records.
 */
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic.Accounting.Checking;
using Rfms.Database;
using Rfms.Locking;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using Rfms.Model.Query;
using Rfms.Model.Types;
using Rfms.Resolvers;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        #region Accounting_BankingDeposit

        /// <summary>
        /// Posts a deposit to one checking account under a record lock keyed by
        /// parameters.CheckingAccount.CheckRegister. IsLocked is asked first so that a register
        /// held by someone else gets its own reply instead of a failed Lock call; when the register
        /// is free, Lock must hand back a LockEntry before BankingDeposit runs. Both outcomes of
        /// PostBankingDeposit unlock the register before the reply is built, so the lock spans only
        /// the posting itself.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_BankingDeposit(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // Parameters come from the ParameterNames.Parameters key; when this yields null the
            // request ends in the "no parameters given" reply and no lock is touched.
            BankingDepositParameters parameters = GetParameter<BankingDepositParameters>(ParameterNames.Parameters, jObject, null);
            if (parameters != null)
            {
                // A null owner from IsLocked is taken to mean nobody holds the register; any owner
                // sends the request straight to the "already locked" reply without calling Lock.
                if (DbLogon.RecordLocking.IsLocked(LockType.CheckingAccountCheckRegister, parameters.CheckingAccount.CheckRegister, null, null) == null)
                {
                    // The returned LockEntry is what shows the lock was taken; when it is null
                    // nothing was acquired, so the else branch has nothing to release.
                    if (DbLogon.RecordLocking.Lock(LockType.CheckingAccountCheckRegister, parameters.CheckingAccount.CheckRegister, null, null, true, null, false).LockEntry != null)
                    {
                        // Item1 carries the posted transaction data returned to the client, and
                        // Item2 holds the operation messages whose IsError flag decides which
                        // reply is sent.
                        Tuple<BankingTransactionReturnData, OperationResponseList> results = new BankingDeposit(parameters).PostBankingDeposit(false);
                        if (!results.Item2.IsError)
                        {
                            // The register is unlocked in both branches before the reply, so it is
                            // released whether the posting succeeded or reported errors.
                            DbLogon.RecordLocking.UnLock(LockType.CheckingAccountCheckRegister, parameters.CheckingAccount.CheckRegister, null, null, true, null);
                            response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingDeposit", false, results.Item1);
                        }
                        else
                        {
                            DbLogon.RecordLocking.UnLock(LockType.CheckingAccountCheckRegister, parameters.CheckingAccount.CheckRegister, null, null, true, null);
                            // On failure the operation messages, not the transaction data, become
                            // the payload, and the true flag marks the reply as an error.
                            response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingDeposit", true, new Rfms.JsonModel.OperationResponseListJsonModel(results.Item2));
                        }
                    }
                    else
                    {
                        // Failure replies that carry a single message use the two-argument
                        // constructor with an error list built from that text.
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingDeposit", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Problem getting lock for Check Register"));
                    }
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingDeposit", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Check Register already locked by another user"));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingDeposit", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no parameters given"));
            }

            return response;
        }
        #endregion Accounting_BankingDeposit

        #region Accounting_BankingTransfer

        /// <summary>
        /// Moves money between two checking accounts, locking both registers in a fixed order:
        /// source first, then destination. Every later path releases exactly the locks taken so
        /// far: a destination that is held or can't be locked gives back only the source lock, and
        /// after PostTransfer both locks are released whatever the result. Example: source free,
        /// destination held by another user, so the source is locked, the destination check returns
        /// that owner, the source is unlocked and the reply names the owner.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_BankingTransfer(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            BankingTransferParameters parameters = GetParameter<BankingTransferParameters>(ParameterNames.Parameters, jObject, null);
            if (parameters != null)
            {
                // The owner object is kept rather than just tested so its Username can go into the
                // error message.
                LockOwner sourceLockOwner = DbLogon.RecordLocking.IsLocked(LockType.CheckingAccountCheckRegister, parameters.SourceCheckingAccount.CheckRegister, null, null);
                if (sourceLockOwner == null)
                {
                    if (DbLogon.RecordLocking.Lock(LockType.CheckingAccountCheckRegister, parameters.SourceCheckingAccount.CheckRegister, null, null, true, null, false).LockEntry != null)
                    {
                        // The destination is checked only while the source lock is already held,
                        // which is why every non-posting path below must unlock the source.
                        LockOwner destinationLockOwner = DbLogon.RecordLocking.IsLocked(LockType.CheckingAccountCheckRegister, parameters.DestinationCheckingAccount.CheckRegister, null, null);
                        if (destinationLockOwner == null)
                        {
                            if (DbLogon.RecordLocking.Lock(LockType.CheckingAccountCheckRegister, parameters.DestinationCheckingAccount.CheckRegister, null, null, true, null, false).LockEntry != null)
                            {
                                // BankingTransfer gets null as its second argument; its result
                                // carries its own OperationResponseList, unlike the tuples
                                // returned by the deposit and single-check postings.
                                BankingTransferReturnData transferReturnData = new BankingTransfer(parameters, null).PostTransfer(false);
                                if (!transferReturnData.OperationResponseList.IsError)
                                {
                                    // Both registers are unlocked before replying, in the same
                                    // order they were locked.
                                    DbLogon.RecordLocking.UnLock(LockType.CheckingAccountCheckRegister, parameters.SourceCheckingAccount.CheckRegister, null, null, true, null);
                                    DbLogon.RecordLocking.UnLock(LockType.CheckingAccountCheckRegister, parameters.DestinationCheckingAccount.CheckRegister, null, null, true, null);
                                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingTransfer", false, transferReturnData);
                                }
                                else
                                {
                                    DbLogon.RecordLocking.UnLock(LockType.CheckingAccountCheckRegister, parameters.SourceCheckingAccount.CheckRegister, null, null, true, null);
                                    DbLogon.RecordLocking.UnLock(LockType.CheckingAccountCheckRegister, parameters.DestinationCheckingAccount.CheckRegister, null, null, true, null);
                                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingTransfer", true, new Rfms.JsonModel.OperationResponseListJsonModel(transferReturnData.OperationResponseList));
                                }
                            }
                            else
                            {
                                // The destination lock was not obtained, so only the source lock
                                // this call holds is released.
                                DbLogon.RecordLocking.UnLock(LockType.CheckingAccountCheckRegister, parameters.SourceCheckingAccount.CheckRegister, null, null, true, null);
                                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingTransfer", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Problem getting lock for Destination Account"));
                            }
                        }
                        else
                        {
                            // The destination belongs to someone else, so only the source lock
                            // taken above is given back before the reply names the destination's
                            // owner.
                            DbLogon.RecordLocking.UnLock(LockType.CheckingAccountCheckRegister, parameters.SourceCheckingAccount.CheckRegister, null, null, true, null);
                            response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingTransfer", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Destination Account already locked by " + destinationLockOwner.Username));
                        }
                    }
                    else
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingTransfer", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Problem getting lock for Source Account"));
                    }
                }
                else
                {
                    // Nothing has been locked on this path yet, so no unlock is needed.
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingTransfer", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Source Account already locked by " + sourceLockOwner.Username));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingTransfer", new Rfms.JsonModel.OperationResponseListJsonModel(true, "No parameters given"));
            }
            return response;
        }
        #endregion Accounting_BankingTransfer

        #region Accounting_BankingQuery

        /// <summary>
        /// Returns the banking rows of one checking account that match a BankingFind, either as
        /// JSON rows or as CSV output. Both the find and the checking account must be present;
        /// DownloadCSV is read with false as its default, so a request without it gets JSON.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_BankingQuery(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            List<BankingDataRowJsonModel> jsonList = new List<BankingDataRowJsonModel>();
            BankingFindJsonModel jmFind = GetParameter<BankingFindJsonModel>(ParameterNames.BankingFind, jObject, null);
            bool downloadCSV = GetParameter<bool>(ParameterNames.DownloadCSV, jObject, false);
            CheckingAccountJsonModel jmChecking = GetParameter<CheckingAccountJsonModel>(ParameterNames.CheckingAccount, jObject, null);
            if (jmChecking != null && jmFind != null)
            {
                CheckingAccount checkingAccount = jmChecking.GenerateModel();
                BankingFind find = jmFind.GetModel();
                // For the All search the criteria are rebuilt with only FindType, so any dates or
                // other filters the client sent are dropped before the list is fetched.
                if (find.FindType == BankingFindType.All)
                {
                    find = new BankingFind() { FindType = find.FindType };
                }
                // Outstanding keeps only FindType and StatementEndingDate; every other find type
                // is passed on exactly as GetModel built it. Example: an Outstanding request with
                // extra criteria set reaches BankingDataRow.List carrying just its type and
                // statement ending date.
                if (find.FindType == BankingFindType.Outstanding)
                {
                    find = new BankingFind() { FindType = find.FindType, StatementEndingDate = find.StatementEndingDate };
                }
                List<BankingDataRow> models = BankingDataRow.List(checkingAccount, find);
                foreach (BankingDataRow bankingDataRow in models)
                {
                    jsonList.Add(new BankingDataRowJsonModel(bankingDataRow));
                }
                // The JSON reply echoes through AddFilter the find actually used, which after the
                // rewrites above may hold fewer criteria than the request did.
                if (!downloadCSV)
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingQuery", false, jsonList);
                    response.AddFilter(find);
                }
                else
                {
                    // For CSV, each row writes itself into one shared CSVOutputClass in the order
                    // BankingDataRow.List returned them, and that output object becomes the
                    // payload; WriteRecord receives the row both as the caller and as its
                    // argument.
                    CSVOutputClass outputClass = new CSVOutputClass();
                    foreach (BankingDataRow bankingDataRow in models)
                    {
                        bankingDataRow.WriteRecord(outputClass, bankingDataRow);
                    }
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingQuery", false, outputClass);
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingQuery", new Rfms.JsonModel.OperationResponseListJsonModel(true, "No search parameters provided"));
            }
            return response;
        }
        #endregion Accounting_BankingQuery

        #region Accounting_BankingRegisterReport

        /// <summary>
        /// Builds the month-end register report over one or more checking accounts. A null or empty
        /// account list is refused with the same message as a missing find. Each
        /// CheckingAccountJsonModel is turned into a model in list order, the rows come from
        /// BankingMonthEndReportDataRow.List, and an account-code dictionary is passed along to the
        /// JSON conversion.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_BankingRegisterReport(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            BankingFindJsonModel jmFind = GetParameter<BankingFindJsonModel>(ParameterNames.BankingFind, jObject, null);
            List<CheckingAccountJsonModel> jmCheckings = GetParameter<List<CheckingAccountJsonModel>>(ParameterNames.CheckingAccounts, jObject, null);
            if (jmFind != null && jmCheckings != null && jmCheckings.Count > 0)
            {

                BankingFind bankingFind = jmFind.GetModel();
                List<CheckingAccount> checkingAccounts = new List<CheckingAccount>();
                foreach (CheckingAccountJsonModel checkingAccountJsonModel in jmCheckings)
                {
                    checkingAccounts.Add(checkingAccountJsonModel.GenerateModel());
                }
                List<BankingMonthEndReportDataRow> models = BankingMonthEndReportDataRow.List(bankingFind, checkingAccounts);
                // The dictionary from AccountCodeResolver, fetched with a null argument, is handed
                // to BankingMonthEndReportDataRowJsonModel.Get together with the rows.
                Dictionary<string, string> accountCodesDct = AccountCodeResolver.GetAccountCodesDct(null);
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingRegisterReport", false, Rfms.JsonModel.GridDataSources.BankingMonthEndReportDataRowJsonModel.Get(models, accountCodesDct));
                // Unlike the banking query, the find is used and echoed exactly as sent, with no
                // rewriting by FindType.
                response.AddFilter(bankingFind);
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingRegisterReport", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no parameter(s) given"));
            }
            return response;
        }

        #endregion Accounting_BankingRegisterReport

        #region Accounting_BankingPostSingleCheck

        /// <summary>
        /// Posts one check under the register lock, keyed here by the generated model's
        /// CheckTableName. Unlike the deposit handler, the unlock is a single call placed after
        /// every posting outcome, including a null result from SaveRecord, which gets its own "not
        /// posted" reply.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_BankingPostSingleCheck(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // Read from the PostCheckParameters key, not the Parameters key used by the deposit
            // and transfer handlers.
            BankingPostSingleCheckParameters parameters = GetParameter<BankingPostSingleCheckParameters>(ParameterNames.PostCheckParameters, jObject, null);
            if (parameters != null)
            {
                // The account model must be generated before any locking because its
                // CheckTableName is the lock key.
                CheckingAccount checkingAccount = parameters.CheckingAccount.GenerateModel();
                if (DbLogon.RecordLocking.IsLocked(LockType.CheckingAccountCheckRegister, checkingAccount.CheckTableName, null, null) == null)
                {
                    if (DbLogon.RecordLocking.Lock(LockType.CheckingAccountCheckRegister, checkingAccount.CheckTableName, null, null, true, null, false).LockEntry != null)
                    {
                        Tuple<BankingTransactionReturnData, OperationResponseList> results = new BankingPostSingleCheck(parameters).SaveRecord(false);
                        // A null tuple from SaveRecord is handled apart from an error list, since
                        // there is then no Item2 to test.
                        if (results != null)
                        {
                            if (!results.Item2.IsError)
                            {
                                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingPostSingleCheck", false, results.Item1);
                            }
                            else
                            {
                                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingPostSingleCheck", new Rfms.JsonModel.OperationResponseListJsonModel(results.Item2));
                            }
                        }
                        else
                        {
                            response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingPostSingleCheck", new Rfms.JsonModel.OperationResponseListJsonModel(true, "The check was not posted"));
                        }
                        // Runs on every path inside the acquired-lock branch, so the register is
                        // released whether the check posted, reported errors or produced no
                        // result.
                        DbLogon.RecordLocking.UnLock(LockType.CheckingAccountCheckRegister, checkingAccount.CheckTableName, null, null, true, null);
                    }
                    else
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingPostSingleCheck", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Problem getting check register lock"));
                    }
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingPostSingleCheck", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Check register already locked by another user"));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingPostSingleCheck", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no parameters given"));
            }

            return response;
        }
        #endregion

        #region Accounting_BankingReconcileStart

        /// <summary>
        /// Opens a reconciliation for one register and statement. The statement date and the check
        /// register are required; an empty register string, which is also the default, or a null
        /// date gets the "no parameters given" reply. The ending balance defaults to 0 when absent
        /// and is passed on as is, so a missing balance can't be told apart here from a real zero
        /// balance.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_BankingReconcileStart(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            Rfms.Model.Types.Date statementEndingDate = GetParameter<Rfms.Model.Types.Date>(ParameterNames.StatementDate, jObject, null);
            double statementEndingBalance = GetParameter<double>(ParameterNames.StatementEndingBalance, jObject, 0);
            string checkRegister = GetParameter<string>(ParameterNames.CheckRegister, jObject, "");
            if (statementEndingDate != null && checkRegister != "")
            {
                // The BankReconcile returned is sent to the client unchanged; the save-state and
                // finish handlers read such an object back from their Parameters value.
                BankReconcile bankReconcile = BankReconcile.GetBankReconcile(checkRegister, statementEndingDate, statementEndingBalance);
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingReconcileStart", false, bankReconcile);
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingReconcileStart", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no parameters given"));
            }
            return response;
        }
        #endregion Accounting_BankingReconcileStart

        #region Accounting_BankingReconcileSaveState

        /// <summary>
        /// Saves the status changes of an open reconciliation: the BankReconcile sent by the client
        /// calls SaveStatusChanges, and on success the reply carries the BankReconcile that call
        /// returned rather than the one sent in. None of the reconciliation handlers take a
        /// register lock.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_BankingReconcileSaveState(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            BankReconcile bankReconcile = GetParameter<BankReconcile>(ParameterNames.Parameters, jObject, null);
            if (bankReconcile != null)
            {
                // Tuple order here is messages first and data second, the reverse of the tuples
                // returned by the posting handlers.
                Tuple<OperationResponseList, BankReconcile> results = bankReconcile.SaveStatusChanges();
                if (!results.Item1.IsError)
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingReconcileSaveState", false, results.Item2);
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingReconcileSaveState", new Rfms.JsonModel.OperationResponseListJsonModel(results.Item1));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingReconcileSaveState", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no parameters given"));
            }
            return response;
        }
        #endregion Accounting_BankingReconcileSaveState

        #region Accounting_BankingReconcileFinish

        /// <summary>
        /// Same shape as the save-state handler but calls MarkReconciled; on success the reply
        /// holds the BankReconcile returned in Item2, otherwise the operation messages in Item1.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_BankingReconcileFinish(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            BankReconcile bankReconcile = GetParameter<BankReconcile>(ParameterNames.Parameters, jObject, null);
            if (bankReconcile != null)
            {
                Tuple<OperationResponseList, BankReconcile> results = bankReconcile.MarkReconciled();
                if (!results.Item1.IsError)
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingReconcileFinish", false, results.Item2);
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingReconcileFinish", new Rfms.JsonModel.OperationResponseListJsonModel(results.Item1));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_BankingReconcileFinish", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no parameters given"));
            }
            return response;
        }
        #endregion Accounting_BankingReconcileFinish

        #region DirectDeposit_BusinessAccountGetRecord

        /// <summary>
        /// Looks up one EBUSI record by BusinessSeqNum; a missing number is read as 0 and passed to
        /// EBUSI.Get unchanged, and a null result gives the "does not exist" reply.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse DirectDeposit_BusinessAccountGetRecord(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            EBUSI busInfo = EBUSI.Get(GetParameter<int>(ParameterNames.BusinessSeqNum, jObject, 0));
            if (busInfo != null)
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_BusinessAccountGetRecord", false, new EFTBusinessInformationJsonModel(busInfo));
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_BusinessAccountGetRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Business account record with this seqnum does not exist."));
            }
            return response;
        }
        #endregion DirectDeposit_BusinessAccountGetRecord

        #region DirectDeposit_BusinessAccountSaveRecord

        /// <summary>
        /// Saves an EBUSI record sent as JSON under the BusinessInformation key: the JSON model is
        /// turned into a model, Save(false) runs, and on success the reply is rebuilt from the
        /// model after Save rather than echoing the request JSON. A null JSON model gets the "not
        /// found" text and a null generated model the "Error saving" text.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse DirectDeposit_BusinessAccountSaveRecord(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            EFTBusinessInformationJsonModel busInfoJson = GetParameter<EFTBusinessInformationJsonModel>(ParameterNames.BusinessInformation, jObject, null);
            if (busInfoJson != null)
            {
                EBUSI busInfo = busInfoJson.GenerateModel();
                if (busInfo != null)
                {
                    OperationResponseList savingResult = busInfo.Save(false);
                    if (!savingResult.IsError)
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_BusinessAccountSaveRecord", false, new EFTBusinessInformationJsonModel(busInfo));
                    }
                    else
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_BusinessAccountSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(savingResult));
                    }
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_BusinessAccountSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Error saving business account record."));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_BusinessAccountSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Business account record not found."));
            }
            return response;
        }
        #endregion DirectDeposit_BusinessAccountSaveRecord

        #region DirectDeposit_BusinessAccountDeleteRecord

        /// <summary>
        /// Deletes one EBUSI record found by BusinessSeqNum, with 0 used when the number is
        /// missing. When the record exists, the reply always carries only the messages from
        /// Delete(true), with no record data, whether the delete succeeded or not.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse DirectDeposit_BusinessAccountDeleteRecord(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            EBUSI busInfo = EBUSI.Get(GetParameter<int>(ParameterNames.BusinessSeqNum, jObject, 0));
            if (busInfo != null)
            {
                OperationResponseList deleteResult = busInfo.Delete(true);
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_BusinessAccountDeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(deleteResult));
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_BusinessAccountDeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Business account record not found."));
            }
            return response;
        }
        #endregion DirectDeposit_BusinessAccountDeleteRecord

        #region DirectDeposit_BusinessAccountList

        /// <summary>
        /// Lists the EBUSI records returned by EBUSI.List as JSON models in the same order; it
        /// reads no parameters and has no error reply, so no records give an empty list payload.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse DirectDeposit_BusinessAccountList(JObject jObject)
        {
            List<EFTBusinessInformationJsonModel> models = new List<EFTBusinessInformationJsonModel>();
            foreach (EBUSI businessInfo in EBUSI.List())
            {
                models.Add(new EFTBusinessInformationJsonModel(businessInfo));
            }
            return new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_BusinessAccountList", false, models);
        }
        #endregion DirectDeposit_BusinessAccountList

        #region DirectDeposit_SystemSetupGetRecord

        /// <summary>
        /// Reads the setup record with ESetup.Get and wraps it in an ESetupJsonModel; no parameters
        /// are read and the result is passed on without a null check.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse DirectDeposit_SystemSetupGetRecord(JObject jObject)
        {
            ESetup setupRecord = ESetup.Get();
            return new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_SystemSetupGetRecord", false, new ESetupJsonModel(setupRecord));
        }
        #endregion DirectDeposit_SystemSetupGetRecord

        #region DirectDeposit_SystemSetupSaveRecord

        /// <summary>
        /// Saves the setup record with the same pattern as the business-account save, reading the
        /// JSON from the SystemSetup key and replying with a model rebuilt from the saved ESetup.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse DirectDeposit_SystemSetupSaveRecord(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            ESetupJsonModel setupUpdate = GetParameter<ESetupJsonModel>(ParameterNames.SystemSetup, jObject, null);
            if (setupUpdate != null)
            {
                ESetup model = setupUpdate.GenerateModel();
                if (model != null)
                {
                    OperationResponseList savingResult = model.Save(false);
                    if (!savingResult.IsError)
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_SystemSetupSaveRecord", false, new ESetupJsonModel(model));
                    }
                    else
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_SystemSetupSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(savingResult));
                    }
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_SystemSetupSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Error saving business account record."));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("DirectDeposit_SystemSetupSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Error reading Json model"));
            }
            return response;
        }

        #endregion

        #region Accounting_MonthEndAccountsReceivable

        /// <summary>
        /// Builds the month-end accounts-receivable rows as JSON or CSV. Every input is optional
        /// and unchecked here: EndingDate may be null, Accounts defaults to an empty list, the
        /// aging option and day counts stay null when absent, and the three flags default to false,
        /// so it never returns an error reply of its own.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Accounting_MonthEndAccountsReceivable(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            List<MonthEndAccountsReceivableDataRowJsonModel> jsonList = new List<MonthEndAccountsReceivableDataRowJsonModel>();

            Date endingDate = GetParameter<Date>(ParameterNames.EndingDate, jObject, null);
            List<int> accounts = GetParameter<List<int>>(ParameterNames.Accounts, jObject, new List<int>());
            int? agingDateOptions = GetParameter<int?>(ParameterNames.AgingDateOptions, jObject, null);
            int? intoDays = GetParameter<int?>(ParameterNames.AgingIntoDays, jObject, null);
            int? fromDays = GetParameter<int?>(ParameterNames.AgingFromDays, jObject, null);
            int? maxDays = GetParameter<int?>(ParameterNames.AgingMaxDays, jObject, null);
            bool addCustomer = GetParameter<bool>(ParameterNames.AddCustomer, jObject, false);
            bool downloadCSV = GetParameter<bool>(ParameterNames.DownloadCSV, jObject, false);
            bool validInvoicesOnly = GetParameter<bool>(ParameterNames.ValidInvoicesOnly, jObject, false);
            // Arguments are passed in a different order from the reads above: validInvoicesOnly
            // comes before addCustomer, so a signature change must keep these two aligned.
            List<MonthEndAccountsReceivableDataRow> models = MonthEndAccountsReceivableDataRow.List(endingDate, accounts, agingDateOptions, intoDays, fromDays, maxDays, validInvoicesOnly, addCustomer);
            foreach (MonthEndAccountsReceivableDataRow monthEndAccountsReceivableDataRow in models)
            {
                jsonList.Add(new MonthEndAccountsReceivableDataRowJsonModel(monthEndAccountsReceivableDataRow));
            }
            if (downloadCSV == false)
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_MonthEndAccountsReceivable", false, jsonList);
            }
            else
            {
                // Each row writes itself into one shared CSVOutputClass in list order; the JSON
                // list built above is not part of this reply.
                CSVOutputClass outputClass = new CSVOutputClass();
                foreach (MonthEndAccountsReceivableDataRow monthEndAccountsReceivableDataRow in models)
                {
                    monthEndAccountsReceivableDataRow.WriteRecord(outputClass, monthEndAccountsReceivableDataRow);
                }
                // The CSV reply uses the four-argument constructor with a trailing null, unlike
                // the banking query's CSV reply.
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Accounting_MonthEndAccountsReceivable", false, outputClass, null);
            }
            return response;
        }

        #endregion
    }
}
