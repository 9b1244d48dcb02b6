/*
 * Answers accounting request messages for checks, checking accounts, account codes and the
 * journal; each handler takes a JObject of parameters and returns an
 * AbstractMessageHandlerResponse. Most handlers read their inputs with GetParameter, test them in
 * nested conditions, and call one model-layer method. The result is wrapped either as success data
 * (the constructor taking false and a payload) or as an error built from an
 * OperationResponseListJsonModel. The check run is the only handler that uses
 * DbLogon.RecordLocking: it must own a check-run lock and a lock on the account's check register
 * before posting, and it releases both afterward. Other handlers read shared configuration from
 * DbLogon.SystemConfiguration.AccountingSettings, such as the visible checking accounts and the
 * journal date.
 */
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic.Accounting.Checking;
using Rfms.Core.Api;
using Rfms.Database;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.Locking;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Flags;
using Rfms.Model.GridDataSources;
using Rfms.Model.Query;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {

        #region Accounting

        #region Checking Package

        #region Check

        /// <summary>
        /// Posts a check run only after confirming that the caller owns two locks whose entries
        /// arrive in the message: the check-run lock and the lock on the chosen checking account's
        /// check register. Because validation is nested, the first failing item decides the error
        /// text, in this order: check-run lock entry, check-run lock ownership, register lock
        /// entry, writing parameters, register lock ownership, checks list. On success it returns
        /// the posted checks and the ending balance. Both locks are released before returning,
        /// whether the run succeeds or fails.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_CheckingCheckRunPostData(JObject jObject)
        {
            // Stays empty until the register lock is owned, so the final cleanup passes an empty
            // key to the register UnLock when an error happens earlier.
            string _TableName = "";
            // Never reassigned, so CheckWriting.CheckRunPostData always receives false from this
            // handler.
            bool _Test = false;
            AbstractMessageHandlerResponse _Response = null;

            // All three inputs are read up front, but whether each one is present is only tested
            // later, inside the nested checks.
            var checkWritingParameters = GetParameter<CheckWritingParametersJsonModel>(ParameterNames.Accounting_CheckingCheckRunPostData_CheckWritingParameters, jObject);
            var LockChecksInRegister = GetParameter<LockEntryJsonModel>(ParameterNames.Accounting_LockChecksInRegister_LockID, jObject);
            var LockCheckRegister = GetParameter<LockEntryJsonModel>(ParameterNames.Accounting_LockCheckRegister_LockID, jObject);
            // These model forms stay null until the matching JSON entry is converted, and a null
            // conversion is treated as not owning that lock.
            LockEntry _LockCheckRegister = null;
            LockEntry _LockChecksInRegister = null;
            // Reused for both OwnLock calls, so after the second call its ErrorMessage describes
            // the register lock, not the check-run lock.
            OwnLockResults _Result = new OwnLockResults();



            if (LockChecksInRegister != null)
            {
                _LockChecksInRegister = LockChecksInRegister.GetModel();
                // Ownership of the check-run lock is checked under the PROCESS_RUNNING key; every
                // UnLock call below uses the same lock type and key, so the release matches this
                // lock.
                _Result = DbLogon.RecordLocking.OwnLock(_LockChecksInRegister, LockType.Accounting_CheckingCheckRunPostData, RecordLocking.PROCESS_RUNNING, null, null);

                if ((_LockChecksInRegister != null) && (_Result.OwnLock))
                {

                    if (LockCheckRegister != null)
                    {
                        // A missing parameter object and a parameter object whose model converts
                        // to null both produce the same "not provided" message.
                        if (checkWritingParameters != null)
                        {
                            CheckWritingParameters _checkWritingParameters = checkWritingParameters.GetModel();
                            // The checks list is read here but only tested for null after both
                            // locks are confirmed, so a missing list is the last thing reported.
                            List<CheckJsonModel> checks = GetParameter<List<CheckJsonModel>>(ParameterNames.Checks, jObject);
                            List<Check> checksIn = new List<Check>();
                            if (_checkWritingParameters != null)
                            {
                                _LockCheckRegister = LockCheckRegister.GetModel();
                                // The register lock key is the checking account's CheckTableName,
                                // the same value later stored in _TableName and passed to UnLock.
                                _Result = DbLogon.RecordLocking.OwnLock(_LockCheckRegister, LockType.CheckRegister, _checkWritingParameters.CheckingAccount.CheckTableName, null, null);

                                if ((_LockCheckRegister != null) && (_Result.OwnLock))
                                {
                                    // Recorded only once the register lock is owned, so the
                                    // cleanup releases the register with the same key that OwnLock
                                    // used.
                                    _TableName = _checkWritingParameters.CheckingAccount.CheckTableName;

                                    if (checks != null)
                                    {


                                        // Each incoming JSON check is converted to its model form,
                                        // in list order, before the run is posted.
                                        foreach (CheckJsonModel cjm in checks)
                                        {
                                            checksIn.Add(cjm.GetModel());
                                        }

                                        Tuple<SortedDictionary<int, Check>, OperationResponseList, double, JournalBatchPostings> result = CheckWriting.CheckRunPostData(checksIn, _checkWritingParameters, _Test);

                                        List<CheckJsonModel> _jmChecks = new List<CheckJsonModel>();
                                        // SortedDictionary enumerates its values in ascending key
                                        // order, so the returned checks follow their integer keys;
                                        // for keys 12, 5 and 9, the list comes out as 5, 9, 12.
                                        foreach (Check _check in result.Item1.Values)
                                        {
                                            _jmChecks.Add(new CheckJsonModel(_check));


                                        }

                                        // Both outcomes release the two locks here. An error
                                        // result also passes through the cleanup at the end, which
                                        // calls UnLock a second time.
                                        if (!result.Item2.IsError)
                                        {
                                            CheckRunReturnData _returnData = new CheckRunReturnData();
                                            _returnData.Checks = _jmChecks;
                                            _returnData.EndingBalance = result.Item3;

                                            DbLogon.RecordLocking.UnLock(LockType.Accounting_CheckingCheckRunPostData, RecordLocking.PROCESS_RUNNING);
                                            DbLogon.RecordLocking.UnLock(LockType.CheckRegister, _TableName);

                                            _Response = new AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", false, _returnData);
                                        }
                                        else
                                        {

                                            DbLogon.RecordLocking.UnLock(LockType.Accounting_CheckingCheckRunPostData, RecordLocking.PROCESS_RUNNING);
                                            DbLogon.RecordLocking.UnLock(LockType.CheckRegister, _TableName);
                                            _Response = new AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", new OperationResponseListJsonModel(result.Item2));
                                        }

                                    }
                                    else
                                    {
                                        _Response = new AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", new OperationResponseListJsonModel(true, "Checks not provided"));
                                    }


                                }
                                else
                                {
                                    _Response = new AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", new OperationResponseListJsonModel(true, "Check register must be locked: " + _Result.ErrorMessage));
                                }
                            }
                            else
                            {
                                _Response = new AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", new OperationResponseListJsonModel(true, "Check writing parameters not provided"));
                            }

                        }
                        else
                        {
                            _Response = new AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", new OperationResponseListJsonModel(true, "Check writing parameters not provided"));
                        }
                    }
                    else
                    {
                        _Response = new AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", new OperationResponseListJsonModel(true, "Check register must be locked"));
                    }
                }
                else
                {
                    _Response = new AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", new OperationResponseListJsonModel(true, "Check run must be locked: " + _Result.ErrorMessage));
                }

            }
            else
            {

                _Response = new AbstractMessageHandlerResponse("Accounting_CheckingPopulateCheckNumbers", new OperationResponseListJsonModel(true, "Check run must be locked"));
            }
            // Any error response built above reaches this cleanup, including those produced before
            // either lock was confirmed; in those cases _TableName is still empty.
            if (_Response.IsError)
            {
                DbLogon.RecordLocking.UnLock(LockType.Accounting_CheckingCheckRunPostData, RecordLocking.PROCESS_RUNNING);
                DbLogon.RecordLocking.UnLock(LockType.CheckRegister, _TableName);
            }
            return _Response;
        }

        #endregion

        #region Checking Account

        /// <summary>
        /// Lists only the checking accounts whose ActCode appears in the configured visible list.
        /// List.Contains uses default string equality, so the match is exact and case-sensitive: an
        /// account coded chk1 stays hidden if the setting lists CHK1. When nothing matches, the
        /// caller still gets a success response with an empty list, because models is created
        /// before the loop.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_CheckingAccountList(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;
            // Read once per call from system configuration and used as it stands, without trimming
            // or case folding.
            List<string> _VisableCheckingAccounts = DbLogon.SystemConfiguration.AccountingSettings.CheckingAccountsVisable;
            List<CheckingAccountJsonModel> models = new List<CheckingAccountJsonModel>();
            List<CheckingAccount> checkingAccounts = CheckingAccount.GetList();

            foreach (CheckingAccount checking in checkingAccounts)
            {
                if (_VisableCheckingAccounts.Contains(checking.ActCode))
                {

                    models.Add(new CheckingAccountJsonModel(checking));

                }



            }
            if (models != null)
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_CheckingAccountList", false, models);
            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_CheckingAccountList", new OperationResponseListJsonModel(true, "No Checking Account records to list. "));
            }

            return _Response;
        }

        /// <summary>
        /// Returns Check.ListMissingCheckNumbers for one checking account over a date range. The
        /// account must be non-blank and listed among the visible checking accounts, so an account
        /// that exists but is not visible is refused as invalid. The range needs both ends, and
        /// From must be no later than To; a range whose From and To are the same day passes.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_CheckingMissingCheckNumbers(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;

            string _CheckingAccount = GetParameter<string>(ParameterNames.Accounting_CheckingMissingCheckNumbers_CheckingAccount, jObject);

            ValueRange<Date> _DateRange = GetParameter<ValueRange<Date>>(ParameterNames.Accounting_CheckingMissingCheckNumbers_DateRange, jObject);

            if (!string.IsNullOrWhiteSpace(_CheckingAccount) && DbLogon.SystemConfiguration.AccountingSettings.CheckingAccountsVisable.Contains(_CheckingAccount))
            {
                if (_DateRange != null && _DateRange.From != null && _DateRange.To != null && _DateRange.From <= _DateRange.To)
                {

                    _Response = new AbstractMessageHandlerResponse("Accounting_CheckingMissingCheckNumbers", false, Check.ListMissingCheckNumbers(_CheckingAccount, _DateRange));

                }
                else
                {
                    _Response = new AbstractMessageHandlerResponse("Accounting_CheckingMissingCheckNumbers", new OperationResponseListJsonModel(true, "Incorrect date range provided"));
                }
            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_CheckingMissingCheckNumbers", new OperationResponseListJsonModel(true, "Invalid checking account"));
            }
            return _Response;
        }

        #endregion

        #region Checking Account


        /// <summary>
        /// Deletes the checking account whose id arrives under the GridId parameter. The response
        /// carries the OperationResponseList from Delete, so the client reads success or failure
        /// from that list. Only an id that finds no account gets the fixed not-found message.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_CheckingAccountDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;

            int _id = GetParameter<int>(ParameterNames.GridId, jObject);

            CheckingAccount _CheckingAccount = CheckingAccount.Get(_id);

            if (_CheckingAccount != null)
            {
                OperationResponseList _List = _CheckingAccount.Delete();

                _Response = new AbstractMessageHandlerResponse("Accounting_CheckingAccountDeleteRecord", new OperationResponseListJsonModel(_List));
            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_CheckingAccountDeleteRecord", new OperationResponseListJsonModel(true, "Checking account was not found."));
            }

            return _Response;
        }

        #endregion

        #region Check

        /// <summary>
        /// Fetches a check for payables in one of two ways. With no checking account number and a
        /// non-zero OnlineAPSeqNum, it builds a placeholder check from the remittances for that
        /// sequence number. Otherwise it needs an account number and a check number and loads the
        /// stored check through Check.GetCheck, passing the sequence number along.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_PayableGetCheckRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;

            string _CheckingAccountNumber = GetParameter<string>(ParameterNames.Accounting_CheckingAccountNumber, jObject);
            string _CheckNumber = GetParameter<String>(ParameterNames.Accounting_CheckNumber, jObject);
            // Read even on the check-number route, where it is forwarded to Check.GetCheck.
            int _OnlineAPSeqNum = GetParameter<int>(ParameterNames.Accounting_CheckingCheckRunPostData_OnlineAPSeqNum, jObject);

            if (string.IsNullOrWhiteSpace(_CheckingAccountNumber) && _OnlineAPSeqNum != 0)
            {
                // The placeholder check gets the literal number NOCHK, and a one-item key list
                // holding the sequence number drives the remittance lookup.
                Check _check = new Check("NOCHK");
                List<int> _uniqueKeys = new List<int>();
                _uniqueKeys.Add(_OnlineAPSeqNum);
                _check.Remittances = Remittance.List(_uniqueKeys, RemittancePaidSelectorFlag.Main);

                // Supplier and payee fields are copied from the first remittance only. With no
                // remittances, the placeholder is still returned as a success, without those
                // fields.
                if (_check.Remittances.Count > 0)
                {
                    _check.Supplier = _check.Remittances[0].Supplier;
                    _check.SupplierAccountNumber = _check.Remittances[0].SupplierAccountNumber;
                    _check.Payee = _check.Remittances[0].Payee;
                    _check.PayeeAddress1 = _check.Remittances[0].PayeeAddress1;
                    _check.PayeeAddress2 = _check.Remittances[0].PayeeAddress2;
                    _check.PayeeCityStateZip = _check.Remittances[0].PayeeCityStateZip;
                }

                CheckJsonModel _jmCheck = new CheckJsonModel(_check);
                _Response = new AbstractMessageHandlerResponse("Accounting_PayableGetCheckRecord", false, _jmCheck);
            }
            else
            {
                // Only a null account number reaches the error below. An empty or blank string
                // with a zero sequence number falls through to the check-number test and then on
                // to Check.GetCheck.
                if (_CheckingAccountNumber != null)
                {
                    if (!string.IsNullOrWhiteSpace(_CheckNumber))
                    {

                        CheckJsonModel _jmCheck = new CheckJsonModel(Check.GetCheck(_CheckingAccountNumber, _CheckNumber, true, RemittancePaidSelectorFlag.None, _OnlineAPSeqNum));
                        _Response = new AbstractMessageHandlerResponse("Accounting_PayableGetCheckRecord", false, _jmCheck);

                    }
                    else
                    {
                        _Response = new AbstractMessageHandlerResponse("Accounting_PayableGetCheckRecord", new OperationResponseListJsonModel(true, "Check number not provided"));
                    }
                }
                else
                {
                    _Response = new AbstractMessageHandlerResponse("Accounting_PayableGetCheckRecord", new OperationResponseListJsonModel(true, "Checking account number not provided"));
                }
            }
            return _Response;
        }

        /// <summary>
        /// Loads a stored check by account number and GridId and attaches its remittances. The
        /// account number is read under the MissingCheckNumbers parameter name, and a GridId of 0
        /// is treated as not provided.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_CheckingGetCheckRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;



            string _CheckingAccountNumber = GetParameter<string>(ParameterNames.Accounting_CheckingMissingCheckNumbers_CheckingAccount, jObject);

            int _GridId = GetParameter<int>(ParameterNames.GridId, jObject);

            Check _check = null;
            if (!string.IsNullOrWhiteSpace(_CheckingAccountNumber))
            {
                if (_GridId != 0)
                {
                    // A null result from Check.Get becomes the "Check not found" error.
                    _check = Check.Get(_CheckingAccountNumber, _GridId);

                    if (_check != null)
                    {
                        // A zero OnlineAPSeqNum selects remittances by account and check number. A
                        // non-zero value selects them by that sequence number alone, through a
                        // one-item key list.
                        if (_check.OnlineAPSeqNum == 0)
                        {
                            _check.Remittances = Remittance.List(_CheckingAccountNumber, _check.Chk_Num, RemittancePaidSelectorFlag.None);
                        }
                        else //for direct disbursements
                        {
                            List<int> _UniqueKeys = new List<int>();
                            _UniqueKeys.Add(_check.OnlineAPSeqNum);
                            _check.Remittances = Remittance.List(_UniqueKeys, RemittancePaidSelectorFlag.None);
                        }

                        _Response = new AbstractMessageHandlerResponse("Accounting_PayableGetCheckRecord", false, new CheckJsonModel(_check));
                    }
                    else
                    {
                        _Response = new AbstractMessageHandlerResponse("Accounting_PayableGetCheckRecord", new OperationResponseListJsonModel(true, "Check not found"));
                    }
                }
                else
                {
                    _Response = new AbstractMessageHandlerResponse("Accounting_PayableGetCheckRecord", new OperationResponseListJsonModel(true, "Check not provided"));
                }
            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_PayableGetCheckRecord", new OperationResponseListJsonModel(true, "Checking account number not provided"));
            }
            return _Response;

        }

        #endregion

        #region Checking Package

        /// <summary>
        /// Returns check details for one banking data row of a checking account through
        /// ViewCheckInfo.GetCheckInfo. The data row is tested before the account number, so a
        /// message missing both reports the data row. String.IsNullOrEmpty lets a whitespace-only
        /// account number through to the lookup.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_CheckingViewRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;

            string _CheckingAccountNumber = GetParameter<string>(ParameterNames.Accounting_CheckingMissingCheckNumbers_CheckingAccount, jObject);

            BankingDataRowJsonModel _JMBankingDataRow = GetParameter<BankingDataRowJsonModel>(ParameterNames.Accounting_CheckingDataRow, jObject);


            if (_JMBankingDataRow != null)
            {
                BankingDataRow _BankingDataRow = _JMBankingDataRow.GetModel();

                if (!String.IsNullOrEmpty(_CheckingAccountNumber))
                {
                    // Item1 carries the operation messages and Item2 the rows; only Item1.IsError
                    // decides which of the two the caller receives.
                    Tuple<OperationResponseList, List<ViewCheckInfo>> _Info = ViewCheckInfo.GetCheckInfo(_CheckingAccountNumber, _BankingDataRow);


                    if (!_Info.Item1.IsError)
                    {
                        _Response = new AbstractMessageHandlerResponse("Accounting_CheckingViewRecord", false, _Info.Item2);
                    }
                    else
                    {
                        _Response = new AbstractMessageHandlerResponse("Accounting_CheckingViewRecord", new OperationResponseListJsonModel(_Info.Item1));
                    }
                }
                else
                {
                    _Response = new AbstractMessageHandlerResponse("Accounting_CheckingViewRecord", new OperationResponseListJsonModel(true, "Checking Account Number is Blank"));
                }
            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_CheckingViewRecord", new OperationResponseListJsonModel(true, "Banking Data Row Not Provided"));

            }
            return _Response;
        }

        /// <summary>
        /// Takes the same inputs and runs the same checks as Accounting_CheckingViewRecord but
        /// returns ViewTransferInfo rows. GetTransferInfo returns only a list, so any non-empty
        /// account number yields a success response, even when the list is empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_CheckingViewTransferRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;

            string _CheckingAccountNumber = GetParameter<string>(ParameterNames.Accounting_CheckingMissingCheckNumbers_CheckingAccount, jObject);

            BankingDataRowJsonModel _JMBankingDataRow = GetParameter<BankingDataRowJsonModel>(ParameterNames.Accounting_CheckingDataRow, jObject);


            if (_JMBankingDataRow != null)
            {
                BankingDataRow _BankingDataRow = _JMBankingDataRow.GetModel();
                if (!String.IsNullOrEmpty(_CheckingAccountNumber))
                {
                    List<ViewTransferInfo> _Info = ViewTransferInfo.GetTransferInfo(_CheckingAccountNumber, _BankingDataRow);

                    _Response = new AbstractMessageHandlerResponse("Accounting_PayableGetCheckRecord", false, _Info);

                }
                else
                {
                    _Response = new AbstractMessageHandlerResponse("Accounting_CheckingViewTransferRecord", new OperationResponseListJsonModel(true, "Checking Account Number is Blank"));
                }
            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_CheckingViewTransferRecord", new OperationResponseListJsonModel(true, "Banking Data Row Not Provided"));

            }
            return _Response;
        }

        #endregion

        #endregion

        #region General Package

        #region Account Code

        /// <summary>
        /// Looks up one account code. A missing parameter defaults to an empty string, which is
        /// passed to AccountCode.Get unchanged; a null result becomes the does-not-exist error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_AccountCodeGetRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;
            string _AccountCode = GetParameter<string>(ParameterNames.Accounting_AccountCode, jObject, "");
           
            AccountCode _AccCode = AccountCode.Get(_AccountCode,true);

            if (_AccCode != null)
            {
               
                _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeGetRecord", false, new AccountCodeJsonModel(_AccCode));
            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeGetRecord", new OperationResponseListJsonModel(true, "This account code does not exist."));
            }
            return _Response;
        }
        /// <summary>
        /// Saves an account code sent as a JSON model. The save results are merged into a fresh
        /// OperationResponseList tagged with ModelOperation.Save, and its IsError flag picks the
        /// response. On success, the reply is built from the same model object after Save ran, so
        /// it shows that object's state after the save.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_AccountCodeSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;
           
            AccountCodeJsonModel _jModel = GetParameter<AccountCodeJsonModel>(ParameterNames.Accounting_AccountCode, jObject);
            OperationResponseList _List = new OperationResponseList(ModelOperation.Save, false, "Accounting_AccountCodeSaveRecord");
            if (_jModel != null)
            {
                // GenerateModel builds a new AccountCode from the JSON data, and Save is called on
                // it with no prior lookup here, so whether it inserts or updates is decided inside
                // Save.
                AccountCode _AccCode = _jModel.GenerateModel();

                _List.AddResults(_AccCode.Save());

                if (!_List.IsError)
                {
                    _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeSaveRecord", false, new AccountCodeJsonModel(_AccCode));
                }
                else
                {
                    _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeGetRecord", new OperationResponseListJsonModel(_List));

                }

            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeGetRecord", new OperationResponseListJsonModel(true, "Account Code not found"));
            }
            return _Response;

        }
        /// <summary>
        /// Lists account codes, passing the Inactive flag both to the query and to each JSON model.
        /// A null list from GetAccountCodes is skipped, and the reply is then a success with an
        /// empty list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_AccountCodeList(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;
            List<AccountCodeJsonModel> _jmAccountCodes = new List<AccountCodeJsonModel>();
            bool Inactives = GetParameter<bool>(ParameterNames.Inactive, jObject);
            List<AccountCode> _AccountCodes = new List<AccountCode>();
            _AccountCodes=  AccountCode.GetAccountCodes(Inactives,true);



            if (_AccountCodes != null)
            {
                foreach (AccountCode item in _AccountCodes)
                {
                    _jmAccountCodes.Add(new AccountCodeJsonModel(item,Inactives));
                }
            }

            if (_jmAccountCodes != null)
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeList", false, _jmAccountCodes);
            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeList", new OperationResponseListJsonModel(true, "No Account code records to list. "));
            }

            return _Response;
        }
        /// <summary>
        /// Deletes an account code by its code string. A blank code is refused before any lookup,
        /// and an unknown code gets a fixed message. Otherwise the reply wraps the
        /// OperationResponseList from Delete, whether it reports success or failure.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_AccountCodeDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;

            string _AccCode = GetParameter<string>(ParameterNames.Accounting_AccountCode, jObject, "");

            if (!String.IsNullOrWhiteSpace(_AccCode))
            {
                AccountCode _accountCode = AccountCode.Get(_AccCode,true);

                if (_accountCode != null)
                {
                    OperationResponseList _List = _accountCode.Delete();

                    _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeDeleteRecord", new OperationResponseListJsonModel(_List));
                }
                else
                {
                    _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeDeleteRecord", new OperationResponseListJsonModel(true, "This account code record does not exist."));
                }

            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeDeleteRecord", new OperationResponseListJsonModel(true, "Account code not provided."));
            }
            return _Response;
        }
        /// <summary>
        /// Lists the sub-accounts of an account code. An empty result from SubAccount.Get gets the
        /// does-not-exist error, so an existing code with no sub-accounts looks the same to the
        /// caller as an unknown code.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_AccountCodeGetSubAccountCodes(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;
            List<SubAccountJsonModel> _jmSubAccounts = new List<SubAccountJsonModel>(); ;
            string _AccCode = GetParameter<string>(ParameterNames.Accounting_AccountCode, jObject, "");

            if (!String.IsNullOrWhiteSpace(_AccCode))
            {
                List<SubAccount> _subAccounts = SubAccount.Get(_AccCode);

                if (_subAccounts.Count > 0)
                {
                    foreach (SubAccount item in _subAccounts)
                    {
                        _jmSubAccounts.Add(new SubAccountJsonModel(item));
                    }

                    _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeGetSubAccountCodes", false, _jmSubAccounts);
                }
                else
                {
                    _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeGetSubAccountCodes", new OperationResponseListJsonModel(true, "This account code record does not exist."));
                }

            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_AccountCodeGetSubAccountCodes", new OperationResponseListJsonModel(true, "Account code not provided."));
            }
            return _Response;
        }

        #endregion

        #region Journal

        /// <summary>
        /// Takes no parameters and returns the journal date as it stands in AccountingSettings.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_JournalClosedDate(JObject jObject)
        {
           
            return new AbstractMessageHandlerResponse("Accounting_JournalClosedDate", false, DbLogon.SystemConfiguration.AccountingSettings.JournalDate);
        }

        /// <summary>
        /// Returns AccountingSettings.PeriodClosed for the given date as the payload; a missing
        /// date gets the "null date" error instead.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_IsJournalClosed(JObject jObject)
        {
            AbstractMessageHandlerResponse _Response = null;
            Date _JournalDate = GetParameter<Rfms.Model.Types.Date>(ParameterNames.JournalDate, jObject);

            if (_JournalDate != null)
            {
               _Response = new AbstractMessageHandlerResponse("Accounting_IsJournalClosed", false, DbLogon.SystemConfiguration.AccountingSettings.PeriodClosed(_JournalDate));

            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_IsJournalClosed", new OperationResponseListJsonModel(true, "null date"));

            }
            return _Response;
        }

        #endregion 

        /// <summary>
        /// Runs a journal search from a find model and returns the rows as CSV or as JSON models,
        /// depending on the ReturnAsCSV flag. On both output paths, the filter converted from the
        /// find model is attached to the response with AddFilter.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_JournalQuery(JObject jObject)
        {
            JournalFindJsonModel _Find = GetParameter<JournalFindJsonModel>(ParameterNames.Accounting_JournalQuery, jObject);
            bool _ReturnAsCSV = GetParameter<bool>(ParameterNames.ReturnAsCSV, jObject);

            AbstractMessageHandlerResponse _Response = null;

            if (_Find != null)
            {
                JournalFind _Filter = _Find.GetModel();
                // The filter is applied inside JournalDataRow.List, and both output formats use
                // this same row list.
                List<JournalDataRow> _Items = JournalDataRow.List(_Filter);

                if (_ReturnAsCSV)
                {
                    CSVOutputClass _CSV = new CSVOutputClass();

                    // Each row writes itself into the shared CSV object and is also passed in as
                    // the record to write, so rows appear in the order JournalDataRow.List
                    // returned them.
                    foreach (JournalDataRow _JItem in _Items)
                    {
                        _JItem.WriteRecord(_CSV, _JItem);
                    }
                    _Response = new AbstractMessageHandlerResponse("Accounting_JournalQuery", false, _CSV);
                }
                else
                {
                    _Response = new AbstractMessageHandlerResponse("Accounting_JournalQuery", false, JournalDataRowJsonModel.ToJsonModel(_Items));
                }

                // Attached only when a find model was given; the error branch has no filter to
                // attach.
                _Response.AddFilter(_Filter);


            }
            else
            {
                _Response = new AbstractMessageHandlerResponse("Accounting_JournalQuery", new OperationResponseListJsonModel(true, "no query parameters given"));
            }





            return _Response;
        }

        #endregion

        #endregion
    }
}
