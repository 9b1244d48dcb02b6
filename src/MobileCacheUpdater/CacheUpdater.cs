/*
 * Pushes product and user-parameter data from the database to an Azure Service Bus queue as a
 * scheduled Quartz job. Each run opens a fresh client and sender, then works through its phases in
 * a fixed order: an optional full refresh, adds, updates, deletes, default parameters and per-user
 * parameters. Products are read by measure status, serialized to JSON in batches of SUBGROUP_SIZE
 * and sent through SendDataPacket. After a batch is sent, UpdateProductStatus rewrites the
 * MeasureProduct column of PriceList for those SeqNum values. Each phase catches its own
 * exceptions, so later phases still run, and the sender and client are disposed and cleared at the
 * end of every run.
 */
using Azure.Messaging.ServiceBus;
using Newtonsoft.Json;
using NLog;
using Quartz;
using Rfms.JsonModel.Legacy;
using Rfms.JsonModel.Legacy.Measure;
using Rfms.Model.Flags;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace MobileCacheUpdater
{
    public class CacheUpdater : IJob
    {
        /// <summary>
        /// Created at the start of each Execute run, then disposed and reset to null in its finally
        /// block, so it is non-null only while a run is in progress.
        /// </summary>
        private ServiceBusClient _cacheUpdateClient;
        /// <summary>
        /// Sender bound to the queue named by _storeId; SendDataPacket checks it for null and
        /// refuses to send outside a run.
        /// </summary>
        private ServiceBusSender _cacheUpdateSend;
        /// <summary>
        /// Queue name is read once at construction from MobileSettings.StoreCacheQueue, so a
        /// configuration change needs a new instance.
        /// </summary>
        private string _storeId;

        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Number of items per message batch; with 7 products the loops start batches at indices 0,
        /// 3 and 6.
        /// </summary>
        private static int SUBGROUP_SIZE = 3;

        /// <summary>
        /// The database logon must be initialized before any SystemConfiguration lookup, because
        /// the user name and queue name below are read from it.
        /// </summary>
        public CacheUpdater()
        {
            Rfms.Database.DbLogon.Initialize(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), Environment.UserName, Rfms.Model.Flags.UnitTestDatabase.ProductionModel);

            string user = Rfms.Database.DbLogon.SystemConfiguration.MobileSettings.User;

            // A null, empty or whitespace-only configured user falls back to the account the
            // process runs under.
            if (string.IsNullOrWhiteSpace(user))
                user = Environment.UserName;

            Rfms.Database.DbLogon.Username = user;

            _cacheUpdateClient = null;
            _cacheUpdateSend = null;
            _storeId = Rfms.Database.DbLogon.SystemConfiguration.MobileSettings.StoreCacheQueue;
        }

        /// <summary>
        /// Returns true only if no phase that checks its result reports a failure; a failure in one
        /// phase does not stop the phases after it.
        /// </summary>
        public async Task<bool> Execute(bool forceFullSync = false)
        {
            bool ret = true;
            try
            {
                // WebSockets transport tunnels AMQP over HTTPS port 443 instead of the plain AMQP
                // port.
                ServiceBusClientOptions clientOptions = new ServiceBusClientOptions { TransportType = ServiceBusTransportType.AmqpWebSockets };

                _cacheUpdateClient = new ServiceBusClient(Rfms.Database.DbLogon.SystemConfiguration.MobileSettings.StoreCacheAccess, clientOptions);
                _cacheUpdateSend = _cacheUpdateClient.CreateSender(_storeId);

                List<ProductWithColors> products;
                List<ProductWithColors> currentSubsetProducts;
                int i;

                using (SqlCommand cmd = Rfms.Database.DbLogon.SqlCommand)
                {
                    // The full refresh runs only when the caller asks for it; the Quartz entry
                    // point never does.
                    if (forceFullSync)
                    {
                        try
                        {
                            products = ProductWithColors.GetMeasureProducts(MeasureStatusFlag.FullCacheSync);

                            LOG.Info("CacheRefresh update record count {count}", products.Count);

                            if (products.Count > 0)
                            {
                                for (i = 0; i < products.Count; i += SUBGROUP_SIZE)
                                {
                                    currentSubsetProducts = Utilities.GetSubset<ProductWithColors>(products, i, SUBGROUP_SIZE);

                                    // A failed send skips the status update for that batch,
                                    // leaving those rows with their current flag, and marks the
                                    // run as failed.
                                    if (!SendDataPacket("CACHE-CacheRefresh", JsonConvert.SerializeObject(currentSubsetProducts)))
                                    {
                                        ret = false;
                                        continue;
                                    }

                                    // The status is written only after the batch was sent, so a
                                    // database failure here leaves rows with their old flag even
                                    // though their data already went out.
                                    if (!UpdateProductStatus(currentSubsetProducts, MeasureStatusFlag.FullCacheSync))
                                    {
                                        ret = false;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LOG.Error(ex);
                            ret = false;
                        }
                    }

                    try
                    {
                        // The add phase uses the same batch, send, then update pattern as the
                        // refresh, tagged CACHE-CacheAdd.
                        products = ProductWithColors.GetMeasureProducts(MeasureStatusFlag.Add);

                        LOG.Info("CacheUpdate insert record count {count}", products.Count);

                        if (products.Count > 0)
                        {
                            for (i = 0; i < products.Count; i += SUBGROUP_SIZE)
                            {
                                currentSubsetProducts = Utilities.GetSubset<ProductWithColors>(products, i, SUBGROUP_SIZE);

                                if (!SendDataPacket("CACHE-CacheAdd", JsonConvert.SerializeObject(currentSubsetProducts)))
                                {
                                    ret = false;
                                    continue;
                                }

                                if (!UpdateProductStatus(currentSubsetProducts, MeasureStatusFlag.FullCacheSync))
                                {
                                    ret = false;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LOG.Error(ex);
                        ret = false;
                    }

                    try
                    {
                        // The update phase follows the same pattern, tagged CACHE-CacheUpdate.
                        products = ProductWithColors.GetMeasureProducts(MeasureStatusFlag.Update);

                        LOG.Info("CacheUpdate update record count {count}", products.Count);

                        if (products.Count > 0)
                        {
                            for (i = 0; i < products.Count; i += SUBGROUP_SIZE)
                            {
                                currentSubsetProducts = Utilities.GetSubset<ProductWithColors>(products, i, SUBGROUP_SIZE);

                                if (!SendDataPacket("CACHE-CacheUpdate", JsonConvert.SerializeObject(currentSubsetProducts)))
                                {
                                    ret = false;
                                    continue;
                                }

                                if (!UpdateProductStatus(currentSubsetProducts, MeasureStatusFlag.FullCacheSync))
                                {
                                    ret = false;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LOG.Error(ex);
                        ret = false;
                    }

                    try
                    {
                        products = ProductWithColors.GetMeasureProducts(MeasureStatusFlag.Delete);

                        LOG.Info("CacheUpdate delete record count {count}", products.Count);

                        if (products.Count > 0)
                        {
                            // Deletes send only the SeqNum keys, not the full product data.
                            List<int> deleteProductIds = new List<int>();

                            foreach (ProductWithColors product in products)
                            {
                                deleteProductIds.Add(product.SeqNum);
                            }

                            // All delete ids go out in one message rather than in batches. If that
                            // send fails, the exception is caught below, so no row is reset to
                            // NoAction and the run returns false.
                            if (!SendDataPacket("CACHE-CacheDelete", JsonConvert.SerializeObject(deleteProductIds)))
                            {
                                throw new InvalidOperationException("CACHE-CacheDelete was not sent");
                            }

                            List<int> currentDeleteProductSubset;

                            // Status resets run in batches of SUBGROUP_SIZE ids, only after the
                            // single delete message was sent.
                            for (i = 0; i < deleteProductIds.Count; i += SUBGROUP_SIZE)
                            {
                                currentDeleteProductSubset = Utilities.GetSubset<int>(deleteProductIds, i, SUBGROUP_SIZE);

                                if (!UpdateProductStatus(currentDeleteProductSubset, MeasureProductFlag.NoAction))
                                {
                                    ret = false;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LOG.Error(ex);
                        ret = false;
                    }

                    // send the default parameters
                    SendDataPacket("CONFIG-Parameters", JsonConvert.SerializeObject(LegacyUserParameters.Get("")));

                    // send parameter data for all users
                    try
                    {
                        // Parameters for all users go out in batches of SUBGROUP_SIZE under the
                        // CONFIG-ParametersList tag.
                        List<LegacyUserParameters> parameters = LegacyUserParameters.GetParametersForAllUsers();

                        for (i = 0; i < parameters.Count; i += SUBGROUP_SIZE)
                        {
                            List<LegacyUserParameters> currentParameters = Utilities.GetSubset<LegacyUserParameters>(parameters, i, SUBGROUP_SIZE);

                            SendDataPacket("CONFIG-ParametersList", JsonConvert.SerializeObject(currentParameters));
                        }
                    }
                    catch (Exception ex)
                    {
                        LOG.Error(ex);
                        ret = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the phase blocks, such as creating the client or sender
                // from a bad connection string or queue name.
                LOG.Error(ex);
                ret = false;
            }
            finally
            {
                // The sender is disposed before its client, and each disposal has its own try so a
                // failure in one still lets the other run.
                try
                {
                    if (_cacheUpdateSend != null)
                        await _cacheUpdateSend.DisposeAsync();
                }
                catch (Exception) { }

                try
                {
                    if (_cacheUpdateClient != null)
                        await _cacheUpdateClient.DisposeAsync();
                }
                catch (Exception) { }
                // Clearing the fields makes any later SendDataPacket call fail its null check
                // instead of using a disposed sender.
                _cacheUpdateSend = null;
                _cacheUpdateClient = null;

                LOG.Info("CacheUpdate complete");
            }

            return ret;
        }

        /// <summary>
        /// Quartz calls this on each trigger; it runs only the incremental phases and drops the
        /// bool result.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            await Execute();
        }

        /// <summary>
        /// Sends one JSON body to the queue and returns true only after the send has completed;
        /// every failure is logged and returned as false rather than thrown.
        /// </summary>
        private bool SendDataPacket(string method, string data)
        {
            bool sent = false;
            try
            {
                if (_cacheUpdateSend != null && method != null 
                    && data != null && method.Length > 0 )
                {
                    int bodySize = Encoding.UTF8.GetByteCount(data);
                    // The UTF-8 byte count must be below 262,144, so a 300,000-byte packet is
                    // logged and not sent. Non-ASCII characters count as more than one byte each.
                    if (bodySize < (256 * 1024))
                    {
                        ServiceBusMessage message = new ServiceBusMessage(data);

                        // The method tag goes into both ReplyToMessageId and Subject. StoreId
                        // comes from MobileSettings.StoreQueue, a different setting from the queue
                        // this sender targets.
                        message.ApplicationProperties.Add("ReplyToMessageId", method);
                        message.ApplicationProperties.Add("StoreId", Rfms.Database.DbLogon.SystemConfiguration.MobileSettings.StoreQueue);
                        message.ApplicationProperties.Add("Subject", method);
                        message.ApplicationProperties.Add("ApiTime", "");
                        message.ApplicationProperties.Add("IsError", false);

                        // Blocks the calling thread until the send finishes; any send exception
                        // surfaces here and is caught below.
                        _cacheUpdateSend.SendMessageAsync(message).Wait();
                        LOG.Info("Data packet sent for {method}", method);
                        sent = true;
                    }
                    else
                    {
                        LOG.Error("{Method} exceeded body size {Size}", method, bodySize);
                    }
                }
                else
                    LOG.Error("No Send queu, Missing method and or data");

            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return sent;
        }

        /// <summary>
        /// Sets the MeasureProduct flag on each listed product's PriceList row, matched by SeqNum.
        /// A null or empty list does nothing and counts as success, and any exception is logged and
        /// returns false.
        /// </summary>
        private bool UpdateProductStatus(List<ProductWithColors> products, MeasureStatusFlag newStatus)
        {
            try
            {
                if(products != null && products.Count > 0)
                {
                    List<int> productIds = new List<int>();

                    foreach( ProductWithColors product in products )
                    {
                        productIds.Add(product.SeqNum);
                    }

                    using( SqlCommand cmd = Rfms.Database.DbLogon.SqlCommand )
                    {
                        // The command text ends in WHERE so that the [SeqNum] condition appended
                        // by AddSqlInClause completes the statement.
                        cmd.CommandText = "UPDATE [dbo].[PriceList] SET [MeasureProduct]=@Flag WHERE ";
                        SqlHelper.AddSqlInClause<int>(cmd, "@S", "[SeqNum]", productIds, false, false);
                        cmd.Parameters.AddWithValue("@Flag", newStatus);

                        SqlHelper.ExecuteUpdate(cmd);
                    }
                }
            }
            catch( Exception ex )
            {
                LOG.Error(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the same update keyed directly by SeqNum ids and is used by the delete phase; the
        /// flag is cast to byte before binding.
        /// </summary>
        private bool UpdateProductStatus(List<int> products, MeasureProductFlag newStatus)
        {
            try
            {
                if (products != null && products.Count > 0)
                {
                    using (SqlCommand cmd = Rfms.Database.DbLogon.SqlCommand)
                    {
                        cmd.CommandText = "UPDATE [dbo].[PriceList] SET [MeasureProduct]=@Flag WHERE ";
                        SqlHelper.AddSqlInClause<int>(cmd, "@S", "[SeqNum]", products, false, false);
                        cmd.Parameters.AddWithValue("@Flag", (byte)newStatus);

                        SqlHelper.ExecuteUpdate(cmd);
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                return false;
            }
            return true;
        }
    }
}
