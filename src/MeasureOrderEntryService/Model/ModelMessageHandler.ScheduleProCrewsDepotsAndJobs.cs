/*
 * Handles incoming JSON requests for SchedulePro capacity, crew, depot and job records by calling
 * the matching model classes and wrapping each outcome in a response labeled with the handler's
 * own name. Most handlers follow the same path. They read inputs from the JObject with
 * GetParameter and a default, call a static Get, List or Query or an instance Save or Delete, and
 * then build either a JSON model of the result or an OperationResponseListJsonModel describing the
 * failure. The handlers keep no state of their own. The job handlers share the record-locking
 * service on DbLogon. The lock entries that JobGetRecord returns when locking is requested are the
 * ones JobSaveRecord later reads back to check ownership before saving. Because each response
 * carries its handler's name as a string literal, renaming a handler leaves its responses under
 * the old name until the literal is changed too.
 */
using System;
using System.Collections.Generic;
using Rfms.Core.Api;
using Rfms.Database;
using Rfms.JsonModel;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.GridDataSources;
using Rfms.Locking;
using Rfms.Model;
using Rfms.Model.BusinessLogic.SchedulePro;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Flags;
using Rfms.Model.GridDataSources;
using Rfms.Model.Query;
using Rfms.Model.Types;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        #region SchedulePro_Capacity
        /// <summary>
        /// Returns capacity rows for one depot. The depot name is required, and when it is missing
        /// the handler answers with an error before any query runs.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_CapacityGetByDepot(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            string depotName = GetParameter<string>(ParameterNames.Depots, jObject, null);
            // When the request has no capacity type, "ALL" is used. The date range defaults to
            // null and is passed through unchanged, so no range filter is built here.
            string capacityType = GetParameter<string>(ParameterNames.Capacity_Type, jObject, "ALL");
            ValueRange<Date> dateRange = GetParameter<ValueRange<Date>>(ParameterNames.ProductionDate, jObject, null);

            if (depotName == null)
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_CapacityGetByDepot", new OperationResponseListJsonModel(true, "Please provide a Depot name"));
            }
            else
            {
                // The second argument to Get is always null in this handler; only the depot name,
                // date range and capacity type come from the request.
                List<ScheduleProCapacity> spcs = ScheduleProCapacity.Get(depotName, null, dateRange, capacityType);

                // A null or empty result is reported as an error rather than as an empty list. To
                // the client, a depot with no capacity rows in the range looks the same as a
                // failed calculation.
                if(spcs == null || spcs.Count == 0)
                {
                    response = new AbstractMessageHandlerResponse("SchedulePro_CapacityGetByDepot", new OperationResponseListJsonModel(true, "Error calculating capacities"));
                }
                else
                {
                    List<ScheduleProCapacityJsonModel> jms = new List<ScheduleProCapacityJsonModel>();

                    // Each capacity model is wrapped one-to-one in its JSON model, so the response
                    // list has the same count and order as the list Get returned.
                    foreach (ScheduleProCapacity spc in spcs)
                    {
                        jms.Add(new ScheduleProCapacityJsonModel(spc));
                    }
                    response = new AbstractMessageHandlerResponse("SchedulePro_CapacityGetByDepot", false, jms);
                }
            }

            return response;
        }
        #endregion
        #region SchedulePro_Crew
        /// <summary>
        /// Saves a crew sent as JSON. The record is turned into a model with GenerateModel, saved
        /// with false, and echoed back on success. A missing record and a record that fails to
        /// convert give different error messages.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_CrewSaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            ScheduleProCrewJsonModel jsonModel = GetParameter<ScheduleProCrewJsonModel>(ParameterNames.Record, jObject, null);

            if (jsonModel != null)
            {
                ScheduleProCrew model = jsonModel.GenerateModel();
                if (model != null)
                {
                    // Unlike the depot and job saves, this handler does not call Refresh after a
                    // successful save. The returned JSON is built from the in-memory model as it
                    // stands after Save.
                    OperationResponseList operationResponseList = model.Save(false);
                    if (!operationResponseList.IsError)
                    {
                        response = new AbstractMessageHandlerResponse("SchedulePro_CrewSaveRecord", false, new ScheduleProCrewJsonModel(model));
                    }
                    else
                    {
                        // On failure, the OperationResponseList from Save is passed through whole,
                        // so the client sees every message the model produced.
                        response = new AbstractMessageHandlerResponse("SchedulePro_CrewSaveRecord", new OperationResponseListJsonModel(operationResponseList));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("SchedulePro_CrewSaveRecord", new OperationResponseListJsonModel(true, "error reading ScheduleProCrew record provided"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_CrewSaveRecord", new OperationResponseListJsonModel(true, "no ScheduleProCrew record provided (null)"));
            }
            return response;
        }
        /// <summary>
        /// Deletes a crew by SeqNum. A request without SeqNum defaults to 0, and the check below
        /// rejects both a null model and one whose SeqNum is 0. A missing or zero number is
        /// therefore reported as not found and nothing is deleted.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_CrewDeleteRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            ScheduleProCrew model = ScheduleProCrew.Get(seqNum);
            if (model != null && model.SeqNum != 0)
            {
                OperationResponseList operationResponseList = model.Delete();
                if (!operationResponseList.IsError)
                {
                    // The success message echoes the requested number; for example, seqNum 42
                    // gives "deleted ScheduleProCrew record: 42".
                    response = new AbstractMessageHandlerResponse("SchedulePro_CrewDeleteRecord", new OperationResponseListJsonModel(false, "deleted ScheduleProCrew record: " + seqNum.ToString()));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("SchedulePro_CrewDeleteRecord", new OperationResponseListJsonModel(operationResponseList));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_CrewDeleteRecord", new OperationResponseListJsonModel(true, "ScheduleProCrew record was not found"));
            }
            return response;
        }
        /// <summary>
        /// Reads one crew by SeqNum. All four loading and locking flags default to false, so a
        /// request that names only SeqNum gets the bare record with no collections and no lock
        /// requested.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_CrewGetRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);
            bool loadCollections = GetParameter<bool>(ParameterNames.LoadCollections, jObject, false);
            bool loadRelatedCollections = GetParameter<bool>(ParameterNames.LoadRelatedCollections, jObject, false);
            bool lockModels = GetParameter<bool>(ParameterNames.Lock, jObject, false);
            bool ownLock = GetParameter<bool>(ParameterNames.OwnLock, jObject, false);

            ScheduleProCrew model = ScheduleProCrew.Get(seqNum, loadCollections, loadRelatedCollections, lockModels, ownLock);
            // The same null-or-zero SeqNum test as the delete handler treats a missing SeqNum as a
            // record that was not found.
            if (model != null && model.SeqNum != 0)
            {
              return new AbstractMessageHandlerResponse("SchedulePro_CrewGetRecord", false, new ScheduleProCrewJsonModel(model));
            }
            else
            {
              return new AbstractMessageHandlerResponse("SchedulePro_CrewGetRecord", new OperationResponseListJsonModel(true, "ScheduleProCrew record was not found"));
            }
        }
        /// <summary>
        /// Lists crews by passing true to List. An empty result is returned as an error message,
        /// which differs from the depot list handler: that one returns an empty list as success.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_CrewListRecords(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            List<ScheduleProCrewJsonModel> members = new List<ScheduleProCrewJsonModel>();
            foreach (ScheduleProCrew model in ScheduleProCrew.List(true))
            {
                members.Add(new ScheduleProCrewJsonModel(model));
            }

            if (members.Count > 0)
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_CrewListRecords", false, members);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_CrewListRecords", new OperationResponseListJsonModel(true, "No ScheduleProCrew records were found"));
            }
            return response;
        }
        #endregion
        #region SchedulePro_Depot
        /// <summary>
        /// Saves a depot sent as JSON. It follows the crew save step for step, except that Refresh
        /// is called after a successful save.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_DepotSaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            ScheduleProDepotJsonModel jsonModel = GetParameter<ScheduleProDepotJsonModel>(ParameterNames.Record, jObject, null);

            if (jsonModel != null)
            {
                ScheduleProDepot model = jsonModel.GenerateModel();
                if (model != null)
                {
                    OperationResponseList operationResponseList = model.Save(false);
                    if (!operationResponseList.IsError)
                    {
                        // Refresh runs only when the save succeeded and before the response model
                        // is built, so the returned JSON is made from the refreshed model.
                        model.Refresh();
                        response = new AbstractMessageHandlerResponse("SchedulePro_DepotSaveRecord", false, new ScheduleProDepotJsonModel(model));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("SchedulePro_DepotSaveRecord", new OperationResponseListJsonModel(operationResponseList));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("SchedulePro_DepotSaveRecord", new OperationResponseListJsonModel(true, "error reading ScheduleProDepot record provided"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_DepotSaveRecord", new OperationResponseListJsonModel(true, "no ScheduleProDepot record provided (null)"));
            }
            return response;
        }
        /// <summary>
        /// Deletes a depot by SeqNum, with the same rule as the crew delete: a missing SeqNum
        /// becomes 0 and is reported as not found.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_DepotDeleteRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            ScheduleProDepot model = ScheduleProDepot.Get(seqNum);
            if (model != null && model.SeqNum != 0)
            {
                OperationResponseList operationResponseList = model.Delete();
                if (!operationResponseList.IsError)
                {
                    response = new AbstractMessageHandlerResponse("SchedulePro_DepotDeleteRecord", new OperationResponseListJsonModel(false, "deleted ScheduleProDepot record: " + seqNum.ToString()));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("SchedulePro_DepotDeleteRecord", new OperationResponseListJsonModel(operationResponseList));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_DepotDeleteRecord", new OperationResponseListJsonModel(true, "ScheduleProDepot record was not found"));
            }
            return response;
        }
        /// <summary>
        /// Reads one depot. The IncludeActiveJobs parameter, which defaults to false, is passed as
        /// the third argument to Get alongside the collections flag.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_DepotGetRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);
            bool loadCollections = GetParameter<bool>(ParameterNames.LoadCollections, jObject, false);
            bool loadActiveJobs = GetParameter<bool>(ParameterNames.IncludeActiveJobs, jObject, false);

            ScheduleProDepot model = ScheduleProDepot.Get(seqNum, loadCollections, loadActiveJobs);
            if (model != null && model.SeqNum != 0)
            {
                return new AbstractMessageHandlerResponse("SchedulePro_DepotGetRecord", false, new ScheduleProDepotJsonModel(model));
            }
            else
            {
                return new AbstractMessageHandlerResponse("SchedulePro_DepotGetRecord", new OperationResponseListJsonModel(true, "ScheduleProDepot record was not found"));
            }
        }
        /// <summary>
        /// Lists every depot that List returns. There is no empty-case branch, so no depots still
        /// produces a success response holding an empty list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_DepotListRecords(Newtonsoft.Json.Linq.JObject jObject)
        {
            List<ScheduleProDepotJsonModel> members = new List<ScheduleProDepotJsonModel>();
            foreach (ScheduleProDepot model in ScheduleProDepot.List())
            {
                members.Add(new ScheduleProDepotJsonModel(model));
            }
            return new AbstractMessageHandlerResponse("SchedulePro_DepotListRecords", false, members);
        }
        #endregion
        #region SchedulePro_Job
        /// <summary>
        /// Reads one job by JobSeqNum (not SeqNum). When Lock is set, the handler also takes a job
        /// lock and an order lock and returns both entries with the job. A zero or missing number
        /// is rejected before any database read.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_JobGetRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int seqNum = GetParameter<int>(ParameterNames.JobSeqNum, jObject, 0);
            bool loadCollections = GetParameter<bool>(ParameterNames.LoadCollections, jObject, false);
            bool lockRecord = GetParameter<bool>(ParameterNames.Lock, jObject, false);

            if (seqNum != 0)
            {
                XJOBHDR xJOBHDR = XJOBHDR.Get(seqNum);
                if (xJOBHDR != null)
                {
                    // The job is built from the header row that was read, with the loadCollections
                    // flag from the request and true as its third argument.
                    ScheduleProJob res = new ScheduleProJob(xJOBHDR, loadCollections, true);

                    // Both lock entries start as null. When Lock is not requested, the response
                    // carries only the job, with JobLock and OrderLock left unset.
                    LockEntry jobLockEntry = null;
                    LockEntry orderLockEntry = null;
                    ScheduleProJobWithLocksJsonModel jsonModel = new ScheduleProJobWithLocksJsonModel();
                    jsonModel.Job = new ScheduleProJobJsonModel(res);

                    if (lockRecord)
                    {
                        // The job lock is taken first; the order lock is attempted only if this
                        // call yields an entry.
                        jobLockEntry = DbLogon.RecordLocking.Lock(res).LockEntry;
                        if (jobLockEntry != null)
                        {
                            jsonModel.JobLock = new LockEntryJsonModel(jobLockEntry);
                            // The second Lock call uses the same job object and differs from the
                            // first only by this flag. Its entry is the one reported as the order
                            // lock.
                            res.LockOrder = true;

                            orderLockEntry = DbLogon.RecordLocking.Lock(res).LockEntry;
                            if (orderLockEntry != null)
                            {
                                jsonModel.OrderLock = new LockEntryJsonModel(orderLockEntry);
                                response = new AbstractMessageHandlerResponse("SchedulePro_JobGetRecord", false, jsonModel);
                            }
                            else
                            {
                                // If the order cannot be locked, the job lock already taken is
                                // released and cleared from the JSON. The caller ends up holding
                                // either both locks or neither.
                                DbLogon.RecordLocking.UnLock(jobLockEntry);
                                jsonModel.JobLock = null;
                                // The error names the order number from the job, not the job
                                // number. The job-lock failure below reports the job number
                                // instead.
                                response = new AbstractMessageHandlerResponse("SchedulePro_JobGetRecord", new OperationResponseListJsonModel(true, "Could not lock order: "+res.OrderNumber));
                            }

                            
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("SchedulePro_JobGetRecord", new OperationResponseListJsonModel(true, "Could not lock job: " + seqNum.ToString()));
                        }
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("SchedulePro_JobGetRecord", false, jsonModel);
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("SchedulePro_JobGetRecord", new OperationResponseListJsonModel(true, "Job '" + seqNum.ToString() + "' not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_JobGetRecord", new OperationResponseListJsonModel(true, "No JobID provided"));
            }

            return response;
        }
        /// <summary>
        /// Deletes a job by JobSeqNum. The job is built with both flags true before Delete is
        /// called with false.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_JobDeleteRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int seqNum = GetParameter<int>(ParameterNames.JobSeqNum, jObject, 0);

            if (seqNum != 0)
            {
                XJOBHDR xJOBHDR = XJOBHDR.Get(seqNum);
                if (xJOBHDR != null)
                {
                    OperationResponseList orl = new ScheduleProJob(xJOBHDR, true, true).Delete(false);
                    // The response is built from the returned OperationResponseList whether or not
                    // it holds errors. Success and failure take the same path here, unlike the
                    // crew and depot deletes, which create their own success message.
                    response = new AbstractMessageHandlerResponse("SchedulePro_JobDeleteRecord", new OperationResponseListJsonModel(orl));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("SchedulePro_JobDeleteRecord", new OperationResponseListJsonModel(true, "Job '" + seqNum.ToString() + "' not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_JobDeleteRecord", new OperationResponseListJsonModel(true, "No JobID provided"));
            }

            return response;
        }
        /// <summary>
        /// Saves a job sent as JSON. For a job that already exists, the caller must prove ownership
        /// of the job lock, and when the job has an order number, of the order lock as well. These
        /// are the entries that JobGetRecord hands out when locking is requested.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_JobSaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            ScheduleProJobJsonModel jsonModel = GetParameter<ScheduleProJobJsonModel>(ParameterNames.Record, jObject, null);
            LockEntry jobLockEntry = null;
            LockEntry orderLockEntry = null;

            if (jsonModel != null)
            {
                ScheduleProJob job = jsonModel.GenerateModel();
                if (job != null)
                {
                    OwnLockResults olr;

                    // A job lock entry is read from the request only for a job that already
                    // exists; for a new job, jobLockEntry stays null.
                    if (job.ExistsInDatabase)
                    {
                        LockEntryJsonModel jem = GetParameter<LockEntryJsonModel>(ParameterNames.LockEntry, jObject, null);
                        if(jem != null)
                        {
                            jobLockEntry = jem.GetModel();
                        }
                    }

                    // OwnLock is called even for a new job with a null entry. Its result is
                    // ignored in that case because the test below short-circuits on a job that
                    // does not yet exist.
                    olr = DbLogon.RecordLocking.OwnLock(jobLockEntry, job);

                    if (!job.ExistsInDatabase || olr.OwnLock)
                    {
                        // The order lock entry is read only when the job has a non-blank order
                        // number. LockOrder is set only when such an entry was actually sent.
                        if (!string.IsNullOrWhiteSpace(job.OrderNumber))
                        {
                            LockEntryJsonModel oem = GetParameter<LockEntryJsonModel>(ParameterNames.LockEntry_Order, jObject, null);
                            if (oem != null)
                            {
                                orderLockEntry = oem.GetModel();
                                job.LockOrder = true;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(job.OrderNumber))
                        {
                            // The order header is fetched by order number with InvoiceType.OTS,
                            // and olr is replaced by the ownership check for that order. If no
                            // order entry was sent, null is passed as the entry.
                            Header res = Header.Get(job.OrderNumber, InvoiceType.OTS);
                            olr = DbLogon.RecordLocking.OwnLock(orderLockEntry, res);
                        }

                        // With a blank order number, the earlier job-lock result still held in olr
                        // is not consulted at this step. With an order number, the save needs the
                        // order-lock ownership from the line above.
                        if (string.IsNullOrWhiteSpace(job.OrderNumber) || olr.OwnLock)
                        {
                            OperationResponseList orl = job.Save(false);
                            if (!orl.IsError)
                            {
                                // After a successful Save(false), the job is refreshed before the
                                // response model is built, so the reply comes from the refreshed
                                // job.
                                job.Refresh();
                                response = new AbstractMessageHandlerResponse("SchedulePro_JobSaveRecord", false, new ScheduleProJobJsonModel(job));
                            }
                            else
                            {
                                // When the save fails, any job check whose Override is not true is
                                // returned as a warning list, with the response flag set to true.
                                // For example, three checks with two overridden give a one-item
                                // warning list. If no checks exist, or every one is overridden,
                                // the plain error list is returned instead.
                                if (job.JobChecks != null && job.JobChecks.Count > 0)
                                {
                                    List<JobCheckJsonModel> warnings = new List<JobCheckJsonModel>();

                                    foreach (JobCheck jc in job.JobChecks)
                                    {
                                        if (jc.Override != true)
                                        {
                                            warnings.Add(new JobCheckJsonModel(jc));
                                        }
                                    }

                                    if (warnings.Count > 0)
                                    {
                                        response = new AbstractMessageHandlerResponse("SchedulePro_JobSaveRecord", true, warnings);
                                    }
                                    else
                                    {
                                        response = new AbstractMessageHandlerResponse("SchedulePro_JobSaveRecord", new OperationResponseListJsonModel(orl));
                                    }
                                }
                                else
                                {
                                    response = new AbstractMessageHandlerResponse("SchedulePro_JobSaveRecord", new OperationResponseListJsonModel(orl));
                                }
                            }
                        }
                        else
                        {
                            // This message comes from the order ownership check, because olr was
                            // reassigned above when an order number was present.
                            response = new AbstractMessageHandlerResponse("SchedulePro_JobSaveRecord", new OperationResponseListJsonModel(true, olr.ErrorMessage));
                        }
                    }
                    else
                    {
                        // This message comes from the job ownership check, which is the only value
                        // olr can hold at this point.
                        response = new AbstractMessageHandlerResponse("SchedulePro_JobSaveRecord", new OperationResponseListJsonModel(true, olr.ErrorMessage));
                    }

                    
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("SchedulePro_JobSaveRecord", new OperationResponseListJsonModel(true, "Job not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_JobSaveRecord", new OperationResponseListJsonModel(true, "Error reading Job provided"));
            }

            return response;
        }
        /// <summary>
        /// Creates a job from an order header and a chosen set of its lines. A nonzero header
        /// number and at least one line number are both required. Failing either condition gives
        /// the same "No lines provided" message, even when only the header is missing.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_JobAddRecordFromOrder(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int headerSeqNum = GetParameter<int>(ParameterNames.HeaderSeqNum, jObject, 0);
            List<int> lineSeqNums = GetParameter<List<int>>(ParameterNames.LineSeqNums, jObject, null);
            bool ignoreWarnings = GetParameter<bool>(ParameterNames.IgnoreWarnings, jObject, false);

            if (headerSeqNum != 0 && lineSeqNums != null && lineSeqNums.Count > 0)
            {
                ScheduleProJob job = new ScheduleProJob(headerSeqNum, lineSeqNums);
                // The flag passed to Save is the inverse of IgnoreWarnings, so a request that
                // omits IgnoreWarnings passes true. The other saves in this file always pass
                // false.
                OperationResponseList orl = job.Save(!ignoreWarnings);
                if (!orl.IsError)
                {
                    // After a successful save, the job is loaded again by the JobID on the saved
                    // object. The response is built from that fresh load rather than from the
                    // instance that was saved.
                    job = ScheduleProJob.Get(job.JobID);
                    response = new AbstractMessageHandlerResponse("SchedulePro_JobAddRecordFromOrder", false, new ScheduleProJobJsonModel(job));
                }
                else
                {
                    // Failure handling matches JobSaveRecord: checks whose Override is not true
                    // come back as warnings with the flag set to true, and otherwise the save's
                    // error list is returned.
                    if (job.JobChecks != null && job.JobChecks.Count > 0)
                    {
                        List<JobCheckJsonModel> warnings = new List<JobCheckJsonModel>();

                        foreach (JobCheck jc in job.JobChecks)
                        {
                            if (jc.Override != true)
                            {
                                warnings.Add(new JobCheckJsonModel(jc));
                            }
                        }

                        if (warnings.Count > 0)
                        {
                            response = new AbstractMessageHandlerResponse("SchedulePro_JobAddRecordFromOrder", true, warnings);
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("SchedulePro_JobAddRecordFromOrder", new OperationResponseListJsonModel(orl));
                        }
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("SchedulePro_JobAddRecordFromOrder", new OperationResponseListJsonModel(orl));
                    }
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_JobAddRecordFromOrder", new OperationResponseListJsonModel(true, "No lines provided"));
            }

            return response;
        }
        /// <summary>
        /// Schedules many orders at once. At least one order number is required; the last job date
        /// is optional and is passed as null when absent.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_BatchSchedule(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            List<int> orderSeqNums = GetParameter<List<int>>(ParameterNames.OrderSeqNums, jObject, null);
            Date lastJobdte = GetParameter<Date>(ParameterNames.LastJobDte, jObject, null);

            if (orderSeqNums != null && orderSeqNums.Count > 0)
            {
                // BatchSchedule returns a pair: the operation result and a count. Only the result
                // decides success, and the count goes into the message.
                Tuple<OperationResponseList, int> rslt = ScheduleProJob.BatchSchedule(orderSeqNums, lastJobdte);
                if (!rslt.Item1.IsError)
                {
                    // The success payload is a sentence rather than a model; for example, a count
                    // of 3 gives "3 Orders were added to the Schedule".
                    response = new AbstractMessageHandlerResponse("SchedulePro_BatchSchedule", false, rslt.Item2.ToString()+" Orders were added to the Schedule");
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("SchedulePro_BatchSchedule", new OperationResponseListJsonModel(rslt.Item1));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_BatchSchedule", new OperationResponseListJsonModel(true, "No order seqnums provided"));
            }

            return response;
        }
        /// <summary>
        /// Runs a job search. The find JSON is converted with SPGetModel, and every returned row is
        /// serialized. An empty result is still a success with an empty list; only a missing find
        /// record is an error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_JobQuery(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            List<ScheduleProDataRowJsonModel> jsonModels = new List<ScheduleProDataRowJsonModel>();
            ScheduleProFindJsonModel jsonFindModel = GetParameter<ScheduleProFindJsonModel>(ParameterNames.FindRecord, jObject, null);
            if (jsonFindModel != null)
            {
                ScheduleProFind findModel = jsonFindModel.SPGetModel();
                foreach (ScheduleProDataRow model in ScheduleProDataRow.List(findModel))
                {
                    jsonModels.Add(new ScheduleProDataRowJsonModel(model));
                }
                response = new AbstractMessageHandlerResponse("SchedulePro_JobQuery", false, jsonModels);
                // The find model is attached with AddFilter after the response is constructed, so
                // the filter is sent back alongside the rows it produced.
                response.AddFilter(findModel);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_JobQuery", new OperationResponseListJsonModel(true, "Error while converting ScheduleProFindJsonModel to ScheduleProFind"));
            }
            return response;
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_JobLineListRecords(Newtonsoft.Json.Linq.JObject jObject)
        {
            return null;
        }
        /// <summary>
        /// Builds job summary rows for a find request through JobSummaryDataRow.Query. The shape
        /// matches JobQuery: an empty result is a success, the find model is attached as a filter,
        /// and only a missing find record is an error, with a different message from JobQuery's.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_JobSummaryDetailed3(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            ScheduleProFindJsonModel jsonFindModel = GetParameter<ScheduleProFindJsonModel>(ParameterNames.FindRecord, jObject, null);
            if (jsonFindModel != null)
            {
                ScheduleProFind findModel = jsonFindModel.SPGetModel();
                List<JobSummaryDataRow> models = JobSummaryDataRow.Query(findModel);
                List<JobSummaryDataRowJsonModel> jsonModels = new List<JobSummaryDataRowJsonModel>();
                foreach(JobSummaryDataRow model in models)
                {
                    jsonModels.Add(new JobSummaryDataRowJsonModel(model));
                }
                response = new AbstractMessageHandlerResponse("SchedulePro_JobSummaryDetailed3", false, jsonModels);
                response.AddFilter(findModel);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SchedulePro_JobSummaryDetailed3", new OperationResponseListJsonModel(true, "No find parameters provided"));
            }

            return response;
        }
        #endregion
    }
}
