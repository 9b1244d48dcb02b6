/*
 * Message handlers for payroll tax forms (AP and general), payroll workers (employees) and
 * provider records posted from a Schedule Pro line. Each handler reads its input from the request
 * JObject through GetParameter, checks it step by step, and builds an
 * AbstractMessageHandlerResponse tagged with an operation name that reports either the resulting
 * model or an error message. Handlers that save or transfer an existing record take a record lock
 * first, act only when the caller owns that lock, and release it afterwards. Each call builds its
 * own PayrollDbContext or uses static model methods, so no state is shared between calls here.
 */
using Newtonsoft.Json.Linq;
using Rfms.Contexts.Payroll;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Find;
using Rfms.Locking;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using System.Collections.Generic;
using Rfms.Model.Interfaces;
using JsonEmployee = Rfms.JsonModel.Composite.EmployeeJsonModel;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        /// <summary>
        /// Saves an AP tax form sent as JSON. A form that already exists is saved only under a
        /// record lock the caller owns; a new form is saved with no lock. On success the saved
        /// model is returned; otherwise the lock message or the save's response list is returned.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_APTaxFormSave(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;

            // The ModelJson parameter is read with a null default, so a missing or unreadable
            // parameter takes the "Could not retrieve taxform" branch at the end.
            TaxFormAPJsonModel _jsonModel = this.GetParameter<TaxFormAPJsonModel>(Rfms.Model.Query.ParameterNames.ModelJson, jObject, null);
            if (_jsonModel != null)
            {
                TaxFormAP _taxFormAP = _jsonModel.GenerateModel();
                if (_taxFormAP != null)
                {
                    OperationResponseList _responseList = null;

                    // Locking applies only to existing rows; a new form has no row to lock yet.
                    if (_taxFormAP.ExistsInDatabase)
                    {
                        // Lock record to prevent multiple users saving
                        LockResults _lock = null;
                        // The flags passed are login successful, no SQL command and not a desktop
                        // client, as the inline comments mark them.
                        _lock = Rfms.Database.DbLogon.RecordLocking.Lock(_taxFormAP, true /*loginSuccessful*/, null /*sqlCommand*/, false /*desktopClient */);

                        // Each of the three lock failure branches below sets output and leaves
                        // _responseList null. The result selection after this block relies on that
                        // to keep these messages.
                        if (_lock != null)
                        {
                            if (!_lock.IsError)
                            {
                                // A lock that was taken but is held by someone else is not an
                                // error, so OwnLock has to be checked apart from IsError.
                                if (_lock.OwnLock)
                                {
                                    _responseList = _taxFormAP.Save(false);
                                    // The unlock runs after Save whatever Save returned, so the
                                    // lock is released on a failed save as well. Any new return
                                    // between Save and UnLock would leave the record locked.
                                    Rfms.Database.DbLogon.RecordLocking.UnLock(_lock.LockEntry, null /*sqlCommand*/);
                                }
                                else
                                {
                                    output = new AbstractMessageHandlerResponse("Payroll_APTaxFormSave", true, "do not own lock");
                                }
                            }
                            else
                            {
                                // This path is reached only when IsError is true, so the error
                                // flag passed here is always true.
                                output = new AbstractMessageHandlerResponse("Payroll_APTaxFormSave", _lock.IsError, "error retrieving lock");
                            }
                        }
                        else
                        {
                            output = new AbstractMessageHandlerResponse("Payroll_APTaxFormSave", true, "could not generate lock for employee. error in request");
                        }
                    }
                    else
                    {
                        // New tax form to add
                        _responseList = _taxFormAP.Save(false);
                    }

                    // Three outcomes meet here: a successful save returns the saved model; a
                    // failed or null save with no earlier message reports the save's responses; a
                    // lock failure keeps the output it already set, because output is no longer
                    // null.
                    if (_responseList != null && !_responseList.IsError)
                    {
                        // The model in the response list is cast back to TaxFormAP and wrapped in
                        // a new instance built with the true flag before it is returned.
                        output = new AbstractMessageHandlerResponse("Payroll_APTaxFormSave", false, new TaxFormAP((TaxFormAP)_responseList.Model, true));
                    }
                    else if (output == null)
                    {
                        // OperationResults pairs the response list, which may be null, with the
                        // form the caller sent, and its ResponseList is what goes back as JSON.
                        OperationResults<TaxFormAP> _results = new OperationResults<TaxFormAP>(_responseList, _taxFormAP);
                        output = new AbstractMessageHandlerResponse("Payroll_APTaxFormSave", new OperationResponseListJsonModel(_results.ResponseList));
                    }
                }
                else
                {
                    output = new AbstractMessageHandlerResponse("Payroll_APTaxFormSave", new OperationResponseListJsonModel(true, "error reading json"));
                }
            }
            else
            {
                output = new AbstractMessageHandlerResponse("Payroll_APTaxFormSave", new OperationResponseListJsonModel(true, "Could not retrieve taxform"));
            }
            return output;
        }

        /// <summary>
        /// Deletes an AP tax form by sequence number. The row is loaded and deleted through one
        /// PayrollDbContext, and the repository's response list is returned in both the success and
        /// the failure case.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_APTaxFormDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;
            // SeqNum defaults to 0 when absent. Since 0 and negative values fail the check below,
            // a missing parameter is reported as "Invalid seqnum".
            int seqNum = this.GetParameter<int>(Rfms.Model.Query.ParameterNames.SeqNum, jObject, 0);

            if (seqNum > 0)
            {
                IPayrollDBContext _context = new PayrollDbContext();
                TaxFormAP _taxform = _context.TaxFormAPRepository.Get(seqNum);
                if (_taxform != null)
                {
                    // The loaded instance, not one built from request JSON, is what gets deleted,
                    // so the row must exist first.
                    OperationResponseList _responseList = _context.TaxFormAPRepository.Delete(_taxform);
                    OperationResults<TaxFormAP> _results = new OperationResults<TaxFormAP>(_responseList, _taxform);
                    // Both branches send the same response list. Only the success branch uses the
                    // constructor with the explicit false error flag.
                    if (_responseList != null && !_responseList.IsError)
                    {
                        output = new AbstractMessageHandlerResponse("Payroll_TaxFormDelete", false, new OperationResponseListJsonModel(_results.ResponseList));
                    }
                    else
                    {
                        output = new AbstractMessageHandlerResponse("Payroll_TaxFormDelete", new OperationResponseListJsonModel(_results.ResponseList));
                    }
                }
                else
                {
                    output = new AbstractMessageHandlerResponse("Payroll_TaxFormDelete", new OperationResponseListJsonModel(true, "Could not find taxform"));
                }
            }
            else
            {
                output = new AbstractMessageHandlerResponse("Payroll_TaxFormDelete", new OperationResponseListJsonModel(true, "Invalid seqnum"));
            }
            return output;
        }

        /// <summary>
        /// Lists AP tax forms. When the request has a find model, it becomes a filter; otherwise
        /// null is passed to the repository. The list is returned with the error flag false,
        /// including when it is empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_APTaxFormList(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;

            TaxFormAPFindJsonModel _jsonModel = this.GetParameter<TaxFormAPFindJsonModel>(Rfms.Model.Query.ParameterNames.ModelJson, jObject, null);
            IPayrollDBContext _context = new PayrollDbContext();

            if (_jsonModel != null)
            {
                TaxFormAPFind _find = _jsonModel.GenerateModel();
                // How a null filter or an empty result behaves is decided inside the repository's
                // List method.
                List<TaxFormAP> _list = _context.TaxFormAPRepository.List(_find);
                output = new AbstractMessageHandlerResponse("Payroll_TaxFormList", false, _list);
            }
            else
            {
                List<TaxFormAP> _list = _context.TaxFormAPRepository.List(null);
                output = new AbstractMessageHandlerResponse("Payroll_TaxFormList", false, _list);
            }
            return output;
        }

        /// <summary>
        /// Transfers an existing AP tax form, found by sequence number, into a TaxForms record
        /// while holding a lock on the AP form. The transfer result is returned wrapped as a new
        /// TaxForms instance.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_APTaxFormTransfer(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;

            int seqNum = this.GetParameter<int>(Rfms.Model.Query.ParameterNames.SeqNum, jObject, 0);
            if (seqNum > 0)
            {
                OperationResponseList _responseList = null;
                IPayrollDBContext _context = new PayrollDbContext();
                // The lock further down is taken on this database copy, not on request data, so
                // the transfer works on the stored values.
                TaxFormAP _taxForm = _context.TaxFormAPRepository.Get(seqNum);
                if (_taxForm != null)
                {
                    LockResults _lock = null;
                    _lock = Rfms.Database.DbLogon.RecordLocking.Lock(_taxForm, true /*loginSuccessful*/, null /*sqlCommand*/, false /*desktopClient*/);

                    if (_lock != null)
                    {
                        if (!_lock.IsError)
                        {
                            if (_lock.OwnLock)
                            {
                                // The repository's TaxFormTransfer produces the new TaxForms
                                // object. Here it is only placed into a response list, not saved.
                                TaxForms _newTaxForm = _context.TaxFormAPRepository.TaxFormTransfer(_taxForm);
                                // The response list is built by hand with the Transfer operation
                                // and a success flag of true, so IsError below depends on how
                                // OperationResponseList reads that flag.
                                _responseList = new OperationResponseList(ModelOperation.Transfer, true /*success, no record*/, _newTaxForm);
                                Rfms.Database.DbLogon.RecordLocking.UnLock(_lock.LockEntry, null /*sqlCommand*/);
                            }
                            else
                            {
                                output = new AbstractMessageHandlerResponse("Payroll_APTaxFormTransfer", true, "do not own lock");
                            }
                        }
                        else
                        {
                            output = new AbstractMessageHandlerResponse("Payroll_APTaxFormTransfer", _lock.IsError, "error retrieving lock results");
                        }
                    }
                    else
                    {
                        output = new AbstractMessageHandlerResponse("Payroll_APTaxFormTransfer", true, "could not generate lock for taxform. error in request");
                    }
                }
                else
                {
                    output = new AbstractMessageHandlerResponse("Payroll_APTaxFormTransfer", true, "could not retrieve tax form");
                }

                // As in the AP save, a lock or lookup failure has already set output and left
                // _responseList null, so only the success path or a null result with no message
                // reaches the branches below.
                if (_responseList != null && !_responseList.IsError)
                {
                    output = new AbstractMessageHandlerResponse("Payroll_APTaxFormTransfer", false, new TaxForms((TaxForms)_responseList.Model, true));
                }
                else if (output == null)
                {
                    // This fallback is reached only when output is still null, which in the code
                    // above happens only if _responseList is null or reports an error.
                    OperationResults<TaxFormAP> _results = new OperationResults<TaxFormAP>(_responseList, _taxForm);
                    output = new AbstractMessageHandlerResponse("Payroll_APTaxFormTransfer", new OperationResponseListJsonModel(_results.ResponseList));
                }
            }
            else
            {
                output = new AbstractMessageHandlerResponse("Payroll_APTaxFormTransfer", new OperationResponseListJsonModel(true, "Could not retrieve taxform"));
            }
            return output;
        }

        /// <summary>
        /// Runs AP tax form generation from a find model given as JSON. The repository's response
        /// list is passed back as is, whether it holds successes or errors.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_APTaxFormGeneration(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;

            GenerateTaxFormAPFindJsonModel _find = this.GetParameter<GenerateTaxFormAPFindJsonModel>(Rfms.Model.Query.ParameterNames.ModelJson, jObject, null);

            if (_find != null)
            {
                IPayrollDBContext _payrollContext = new PayrollDbContext();
                // GenerateModel on the JSON find model gives the criteria that the repository's
                // Generate method uses.
                OperationResponseList _responseList = _payrollContext.TaxFormAPRepository.Generate(_find.GenerateModel());

                // The error status of a non-null list is not checked here; the client reads the
                // error state from the returned response list.
                if (_responseList != null)
                {
                    output = new AbstractMessageHandlerResponse("Payroll_APTaxFormGeneration", new OperationResponseListJsonModel(_responseList));
                }
                else
                {
                    // A null response list from Generate becomes a bare error response with no
                    // message.
                    output = new AbstractMessageHandlerResponse("Payroll_APTaxFormGeneration", true, null);
                }
            }
            else
            {
                output = new AbstractMessageHandlerResponse("Payroll_APTaxFormGeneration", true, "request was invalid");
            }

            return output;
        }

        /// <summary>
        /// Same flow as the AP generation handler above, but it calls the general TaxFormRepository
        /// with a GenerateTaxFormFindJsonModel.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_TaxFormGeneration(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;

            GenerateTaxFormFindJsonModel _find = this.GetParameter<GenerateTaxFormFindJsonModel>(Rfms.Model.Query.ParameterNames.ModelJson, jObject, null);

            if (_find != null)
            {
                IPayrollDBContext _payrollContext = new PayrollDbContext();
                OperationResponseList _responseList = _payrollContext.TaxFormRepository.Generate(_find.GenerateModel());

                if (_responseList != null)
                {
                    output = new AbstractMessageHandlerResponse("Payroll_TaxFormGeneration", new OperationResponseListJsonModel(_responseList));
                }
                else
                {
                    output = new AbstractMessageHandlerResponse("Payroll_TaxFormGeneration", true, null);
                }
            }
            else
            {
                output = new AbstractMessageHandlerResponse("Payroll_TaxFormGeneration", true, "request was invalid");
            }

            return output;
        }

        /// <summary>
        /// Returns one TaxForms record by sequence number. The form is returned directly, and a
        /// missing row or a bad sequence number each gives an error model with almost the same
        /// text.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_TaxFormGet(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;

            int seqNum = this.GetParameter<int>(Rfms.Model.Query.ParameterNames.SeqNum, jObject, 0);

            if (seqNum > 0)
            {
                IPayrollDBContext _context = new PayrollDbContext();
                TaxForms taxFormW2 = _context.TaxFormRepository.Get(seqNum);

                if (taxFormW2 != null)
                {
                    output = new AbstractMessageHandlerResponse("Payroll_TaxFormGet", false, taxFormW2);
                }
                else
                {
                    output = new AbstractMessageHandlerResponse("Payroll_TaxFormGet", new OperationResponseListJsonModel(true, "could not retrieve TaxFormW2"));
                }
            }
            else
            {
                output = new AbstractMessageHandlerResponse("Payroll_TaxFormGet", new OperationResponseListJsonModel(true, "Could not retrieve TaxFormW2"));
            }
            return output;
        }

        /// <summary>
        /// Saves a TaxForms record sent as JSON. Unlike the AP save, it always takes a lock,
        /// whether or not the record exists, and the response is built inside the locked block
        /// before the unlock.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_TaxFormSave(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;

            Rfms.JsonModel.Common.TaxFormsJsonModel _jsonModel = this.GetParameter<Rfms.JsonModel.Common.TaxFormsJsonModel>(Rfms.Model.Query.ParameterNames.ModelJson, jObject, null);
            if (_jsonModel != null)
            {
                TaxForms _taxformW2 = _jsonModel.GenerateModel();
                if (_taxformW2 != null)
                {

                    // Lock record to prevent multiple users saving
                    LockResults _lock = null;
                    // The lock is requested on the model built from JSON, so whether this works
                    // for a record that has never been saved depends on the locking service.
                    _lock = Rfms.Database.DbLogon.RecordLocking.Lock(_taxformW2, true /*loginSuccessful*/, null /*sqlCommand*/, false /*desktopClient */);

                    if (_lock != null)
                    {
                        if (!_lock.IsError)
                        {
                            if (_lock.OwnLock)
                            {
                                OperationResponseList _responseList = _taxformW2.Save(false);

                                // The success and failure responses are both set inside the
                                // lock-owned branch, so output is always set before UnLock runs.
                                if (_responseList != null && !_responseList.IsError)
                                {
                                    // The saved model is cast back to TaxForms and copied into a
                                    // new TaxForms with the true flag, as the AP save does.
                                    output = new AbstractMessageHandlerResponse("Payroll_TaxFormSave", false, new TaxForms((TaxForms)_responseList.Model, true));
                                }
                                else
                                {
                                    OperationResults<TaxForms> _results = new OperationResults<TaxForms>(_responseList, _taxformW2);
                                    output = new AbstractMessageHandlerResponse("Payroll_TaxFormSave", new OperationResponseListJsonModel(_results.ResponseList));
                                }

                                // The unlock comes after the response is built and runs on both
                                // success and failure of Save.
                                Rfms.Database.DbLogon.RecordLocking.UnLock(_lock.LockEntry, null /*sqlCommand*/);
                            }
                            else
                            {
                                output = new AbstractMessageHandlerResponse("Payroll_TaxFormSave", true, "do not own lock");
                            }
                        }
                        else
                        {
                            output = new AbstractMessageHandlerResponse("Payroll_TaxFormSave", true, "error retrieving lock results");
                        }
                    }
                    else
                    {
                        output = new AbstractMessageHandlerResponse("Payroll_TaxFormSave", true, "could not generate lock for employee. error in request");
                    }
                }
                else
                {
                    output = new AbstractMessageHandlerResponse("Payroll_TaxFormSave", new OperationResponseListJsonModel(true, "error reading json"));
                }
            }
            else
            {
                output = new AbstractMessageHandlerResponse("Payroll_TaxFormSave", new OperationResponseListJsonModel(true, "Could not retrieve taxform"));
            }
            return output;
        }

        /// <summary>
        /// Deletes a TaxForms record by sequence number through TaxFormRepository, in the same
        /// shape as the AP delete: load, delete, then return the response list either way.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_TaxFormDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;
            int seqNum = this.GetParameter<int>(Rfms.Model.Query.ParameterNames.SeqNum, jObject, 0);

            if (seqNum > 0)
            {
                IPayrollDBContext _context = new PayrollDbContext();
                // A sequence number with no matching row returns the "Could not find employee"
                // error model below.
                TaxForms _taxFormW2 = _context.TaxFormRepository.Get(seqNum);
                if (_taxFormW2 != null)
                {
                    OperationResponseList _responseList = _context.TaxFormRepository.Delete(_taxFormW2);
                    OperationResults<TaxForms> _results = new OperationResults<TaxForms>(_responseList, _taxFormW2);

                    if (_responseList != null && !_responseList.IsError)
                    {
                        output = new AbstractMessageHandlerResponse("Payroll_TaxFormDelete", false, new OperationResponseListJsonModel(_results.ResponseList));
                    }
                    else
                    {
                        output = new AbstractMessageHandlerResponse("Payroll_TaxFormDelete", new OperationResponseListJsonModel(_results.ResponseList));
                    }
                }
                else
                {
                    output = new AbstractMessageHandlerResponse("Payroll_TaxFormDelete", new OperationResponseListJsonModel(true, "Could not find employee"));
                }
            }
            else
            {
                output = new AbstractMessageHandlerResponse("Payroll_TaxFormDelete", new OperationResponseListJsonModel(true, "Invalid seqnum"));
            }
            return output;
        }

        /// <summary>
        /// Lists TaxForms records with the static TaxForms.List rather than a repository. A find
        /// model from the request is used when present, and null is passed otherwise.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_TaxFormList(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;

            Rfms.JsonModel.Find.TaxFormFindJsonModel _jsonModel = this.GetParameter<Rfms.JsonModel.Find.TaxFormFindJsonModel>(Rfms.Model.Query.ParameterNames.ModelJson, jObject, null);

            if (_jsonModel != null)
            {
                TaxFormsFind _find = _jsonModel.GenerateModel();

                List<TaxForms> _taxFormList = TaxForms.List(_find);
                output = new AbstractMessageHandlerResponse("Payroll_TaxFormList", false, _taxFormList);
            }
            else
            {
                List<TaxForms> _taxFormList = TaxForms.List(null);
                output = new AbstractMessageHandlerResponse("Payroll_TaxFormList", false, _taxFormList);
            }
            return output;
        }

        /// <summary>
        /// Deletes an employee found by sequence number, using the model's own Delete method
        /// instead of a repository context. The response list is returned whether the delete
        /// succeeds or fails.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_WorkerDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;
            int seqNum = this.GetParameter<int>(Rfms.Model.Query.ParameterNames.SeqNum, jObject, 0);

            if (seqNum > 0)
            {
                // Find record
                Employee _employee = Employee.Get(seqNum);
                if (_employee != null)
                {
                    // Delete is called with false, the same argument the Save calls in this file
                    // pass.
                    OperationResponseList _responseList = _employee.Delete(false);
                    OperationResults<Employee> _results = new OperationResults<Employee>(_responseList, _employee);
                    if (_responseList != null && !_responseList.IsError)
                    {
                        output = new AbstractMessageHandlerResponse("Payroll_WorkerDelete", false, new OperationResponseListJsonModel(_results.ResponseList));
                    }
                    else
                    {
                        output = new AbstractMessageHandlerResponse("Payroll_WorkerDelete", new OperationResponseListJsonModel(_results.ResponseList));
                    }
                }
                else
                {
                    output = new AbstractMessageHandlerResponse("Payroll_WorkerDelete", new OperationResponseListJsonModel(true, "Could not find employee"));
                }
            }
            else
            {
                output = new AbstractMessageHandlerResponse("Payroll_WorkerDelete", new OperationResponseListJsonModel(true, "Invalid seqnum"));
            }
            return output;
        }

        /// <summary>
        /// Creates or updates an employee from JSON. New employees are saved without a lock, while
        /// existing ones are saved only when the caller owns the record lock. The saved model is
        /// returned converted back to the JSON employee type.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_WorkerSave(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;
            JsonEmployee _jsonEmployee = this.GetParameter<JsonEmployee>(Rfms.Model.Query.ParameterNames.ModelJson, jObject, null);

            if (_jsonEmployee != null)
            {
                Employee _employee = _jsonEmployee.GenerateModel();
                if (_employee != null)
                {
                    // The existence flag is captured once so the unlock decision after Save uses
                    // the state from before the save, not whatever Save leaves on the model.
                    bool _existingEmployee = _employee.ExistsInDatabase;

                    // Lock record to prevent multiple users saving
                    LockResults _lock = _employee.ExistsInDatabase ? Rfms.Database.DbLogon.RecordLocking.Lock(_employee, true /*loginSuccessful*/, null /*sqlCommand*/, false /*desktopClient */) : null;

                    // Only OwnLock is tested, not IsError. A null lock or one owned by someone
                    // else on an existing employee ends in "could not lock employee".
                    if (!_existingEmployee || (_lock != null && _lock.OwnLock))
                    {
                        OperationResponseList _responseList = _employee.Save(false);

                        if (_responseList != null && !_responseList.IsError)
                        {
                            // The saved model is read through IEmployee to build the JSON employee
                            // returned to the caller.
                            output = new AbstractMessageHandlerResponse("Payroll_WorkerSave", false, new JsonEmployee((IEmployee)_responseList.Model));
                        }
                        else
                        {
                            OperationResults<Employee> _results = new OperationResults<Employee>(_responseList, _employee);
                            output = new AbstractMessageHandlerResponse("Payroll_WorkerSave", new OperationResponseListJsonModel(_results.ResponseList));
                        }
                        if (_existingEmployee)
                        {
                            Rfms.Database.DbLogon.RecordLocking.UnLock(_lock.LockEntry, null /*sqlCommand*/);
                        }
                    }
                    else
                    {
                        output = new AbstractMessageHandlerResponse("Payroll_WorkerSave", new OperationResponseListJsonModel(true, "could not lock employee"));
                    }
                }
                else
                {
                    output = new AbstractMessageHandlerResponse("Payroll_WorkerSave", new OperationResponseListJsonModel(true, "error getting model"));
                }
            }
            else
            {
                output = new AbstractMessageHandlerResponse("Payroll_WorkerSave", new OperationResponseListJsonModel(true, "Could not retrieve employee"));
            }

            return output;
        }

        /// <summary>
        /// Returns one employee by sequence number, converted to the JSON employee model. A missing
        /// row and a bad sequence number both give an error model.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_WorkerGet(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;
            int seqNum = this.GetParameter<int>(Rfms.Model.Query.ParameterNames.SeqNum, jObject, 0);

            if (seqNum > 0)
            {
                Employee employee = Employee.Get(seqNum);

                if (employee != null)
                {
                    output = new AbstractMessageHandlerResponse("Payroll_WorkerGet", false, new JsonEmployee(employee));
                }
                else
                {
                    output = new AbstractMessageHandlerResponse("Payroll_WorkerGet", new OperationResponseListJsonModel(true, "could not retrieve employee"));
                }
            }
            else
            {
                output = new AbstractMessageHandlerResponse("Payroll_WorkerGet", new OperationResponseListJsonModel(true, "Could not retrieve employee"));
            }
            return output;
        }

        /// <summary>
        /// Lists employees in the lightweight JSON form. The list is always returned with the error
        /// flag false, filtered only when a find model is supplied.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_WorkerList(JObject jObject)
        {
            AbstractMessageHandlerResponse output = null;

            // The filter is read from the FindJson parameter rather than ModelJson, and it is
            // turned into a model with GetModel rather than GenerateModel.
            var _jsonModel = this.GetParameter<PersonnelFindJsonModel>(Rfms.Model.Query.ParameterNames.FindJson, jObject, null);
            PersonnelFind _find = _jsonModel == null ? null : _jsonModel.GetModel();

            // A null _find goes straight into EmployeeLightweightJsonModel.Get, which decides what
            // an unfiltered request returns.
            var _employeeList = EmployeeLightweightJsonModel.Get(_find);
            output = new AbstractMessageHandlerResponse("Payroll_WorkerList", false, _employeeList);
            return output;
        }

        /// <summary>
        /// Builds provider records from a Schedule Pro line sent as JSON, and returns the response
        /// list from record creation.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Providers_PostFromSchedulePro(JObject jObject)
        {
            var output = default(AbstractMessageHandlerResponse);

            var jsonModel = GetParameter<Rfms.JsonModel.Composite.ScheduleProLineJsonModel>(Rfms.Model.Query.ParameterNames.ModelJson, jObject, null);
            if (jsonModel != null)
            {
                var scheduleProLine = jsonModel.GenerateModel();

                if (scheduleProLine != null)
                {
                    // CreateProviderRecord returns a tuple. Only its first item, the response
                    // list, is used; any other items are not returned to the caller.
                    var records = Rfms.Model.Common.Installer.CreateProviderRecord(scheduleProLine);
                    var responseList = records.Item1;
                    // The response list is sent back without checking its error state, so the
                    // client reads success or failure from the returned list.
                    output = new AbstractMessageHandlerResponse("Providers_PostFromSchedulePro", new OperationResponseListJsonModel(responseList));
                }
                else
                {
                    output = new AbstractMessageHandlerResponse("Providers_PostFromSchedulePro", new OperationResponseListJsonModel(true, "error finding Schedule Pro line"));
                }
            }
            else
            {
                output = new AbstractMessageHandlerResponse("Providers_PostFromSchedulePro", new OperationResponseListJsonModel(true, "No Schedule Pro line provided"));
            }

            return output;
        }
    }
}
