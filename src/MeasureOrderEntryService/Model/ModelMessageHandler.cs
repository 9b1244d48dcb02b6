/*
 * Routes named API calls to report and record handler methods on this class through reflection.
 * The static constructor collects every non-public instance method marked with
 * MessageHandlerMethod into ApiMethods, keyed by the lower-cased method name with underscores
 * turned into dots. HandleMethodCall sets the database user, resolves the incoming name with
 * IsApiMethod and GetMethodName, and can run the handler inside a transaction that is always
 * rolled back. IsApiMethod also sets IsGetDefaultParameters, which a handler can read while it
 * runs. Handlers read their inputs through the GetParameter helpers, query the model and wrap the
 * rows, a CSV builder or an error list in an AbstractMessageHandlerResponse.
 */
using Newtonsoft.Json.Linq;
using NLog;
using Rfms.BusinessLogic.Accounting.Payables;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.JsonModel.Util;
using Rfms.Model.Bsla;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using Rfms.Model.Query;
using Rfms.Model;
using Rfms.Core.Messaging.MessageHandler;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace MeasureOrderEntryService.Model
{
	public partial class ModelMessageHandler : IMessageHandler
	{
		/// <summary>
		/// NLog logger named after this class, used by HandleMethodCall to record each dispatched
		/// call and every failure.
		/// </summary>
		private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

		#region Method Handlers
		#region Accounting

		#region Payables

		/// <summary>
		/// Key "accounting.payablesbysupplier". Adding the "parameters" suffix to the call name
		/// returns the UI parameter description instead of report data.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_PayablesBySupplier(JObject jObject)
		{
			AbstractMessageHandlerResponse resp = null;
			// Set by IsApiMethod before this handler is invoked: true when the caller's method
			// name ended in "parameters".
			if (IsGetDefaultParameters)
			{
				UIController json = PayableReportsFindJsonModel.PayablesBySupplierController();
				resp = new AbstractMessageHandlerResponse("Accounting_PayablesBySupplier", false, json);
			}
			else
			{
				PayableReportsFindJsonModel jsonFind = GetParameter<PayableReportsFindJsonModel>(ParameterNames.payableReportsFindModel, jObject, null);
				if (jsonFind != null)
				{
					PayableReportsFind find = jsonFind.GetModel();
					// The report type is forced here, so any type the client sent in the find
					// model is overwritten.
					find.PayableReportFindType = PayableReportFindType.BySupplier;

					List<PayablesBySupplierDataRowJsonModel> list = new List<PayablesBySupplierDataRowJsonModel>();
					foreach (PayablesBySupplierDataRow row in PayablesBySupplierDataRow.List(find))
					{
						list.Add(new PayablesBySupplierDataRowJsonModel(row));
					}
					resp = new AbstractMessageHandlerResponse("Accounting_PayablesBySupplier", false, list);
					// Echoes the find criteria that were actually used back to the caller
					// alongside the rows.
					resp.AddFilter(find);
				}
				else
				{
					// A missing or unconvertible payableReportsFindModel value comes back from
					// GetParameter as null and ends up here.
					resp = new AbstractMessageHandlerResponse("Accounting_PayablesBySupplier", new OperationResponseListJsonModel(true, "Parameters were null"));
				}
			}
			return resp;
		}

		/// <summary>
		/// Unlike Accounting_PayablesBySupplier, this handler ignores IsGetDefaultParameters, so a
		/// "parameters" call still runs the report.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_PayablesDue(JObject jObject)
		{
			AbstractMessageHandlerResponse resp = null;

			PayableReportsFindJsonModel jsonFind = GetParameter<PayableReportsFindJsonModel>(ParameterNames.payableReportsFindModel, jObject, null);
			if (jsonFind != null)
			{
				PayableReportsFind find = jsonFind.GetModel();
				// Forces the due-report variant whatever the client sent.
				find.PayableReportFindType = PayableReportFindType.DueReport;

				List<PayablesDueDataRowJsonModel> list = new List<PayablesDueDataRowJsonModel>();
				foreach (PayablesDueDataRow row in PayablesDueDataRow.List(find))
				{
					list.Add(new PayablesDueDataRowJsonModel(row));
				}
				resp = new AbstractMessageHandlerResponse("Accounting_PayablesDue", false, list);
				resp.AddFilter(find);
			}
			else
			{
				resp = new AbstractMessageHandlerResponse("Accounting_PayablesDue", new OperationResponseListJsonModel(true, "Parameters were null"));
			}
			return resp;
		}

		/// <summary>
		/// Takes no inputs: the jObject is not read and the flagged list always comes from the
		/// unfiltered List() call.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_PayablesFlagged(JObject jObject)
		{
			List<PayablesFlaggedDataRowJsonModel> list = new List<PayablesFlaggedDataRowJsonModel>();
			foreach (PayablesFlaggedDataRow row in PayablesFlaggedDataRow.List())
			{
				list.Add(new PayablesFlaggedDataRowJsonModel(row));
			}
			return new AbstractMessageHandlerResponse("Accounting_PayablesFlagged", false, list);
		}

		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_PayablesPaidByAccountCode(JObject jObject)
		{
			AbstractMessageHandlerResponse resp = null;
			PayablesPaidByAccountCodeFindJsonModel jsonFind = GetParameter<PayablesPaidByAccountCodeFindJsonModel>(ParameterNames.findModel, jObject, null);
			// Defaults to false, so the raw rows are returned unless the caller explicitly asks
			// for CSV.
			bool measureCSV = GetParameter<bool>(ParameterNames.measureCSV, jObject, false);
			if (jsonFind != null)
			{
				PayablesPaidByAccountCodeFind find = jsonFind.GetModel();

				List<PayablesPaidByAccountCodeDataRow> rows = new List<PayablesPaidByAccountCodeDataRow>();
				// Replaces the empty list created just above, so only this query result is used.
				rows = PayablesPaidByAccountCodeDataRow.List(find);
				if (!measureCSV)
				{
					resp = new AbstractMessageHandlerResponse("Accounting_PayablesPaidByAccountCode", false, rows);
				}
				else
				{
					CSVOutputClass csv = new CSVOutputClass();
					foreach (PayablesPaidByAccountCodeDataRow row in rows)
					{
						// Each row appends itself to the shared CSV builder, so rows appear in the
						// order the query returned them.
						row.WriteRecord(csv, row);
					}
					resp = new AbstractMessageHandlerResponse("Accounting_PayablesPaidByAccountCode", false, csv);
				}
				// Runs for both the raw and the CSV response, so the filter is echoed either way.
				resp.AddFilter(find);
			}
			else
			{
				resp = new AbstractMessageHandlerResponse("Accounting_PayablesPaidByAccountCode", new OperationResponseListJsonModel(true, "Parameters were null"));
			}
			return resp;
		}

		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_PayablesPaidByCheckNumber(JObject jObject)
		{
			AbstractMessageHandlerResponse resp = null;
			bool measureCSV = GetParameter<bool>(ParameterNames.measureCSV, jObject, false);
			PayablesPaidByCheckNumberFindJsonModel jsonFind = GetParameter<PayablesPaidByCheckNumberFindJsonModel>(ParameterNames.findModel, jObject, null);
			if (jsonFind != null)
			{
				PayablesPaidByCheckNumberOrOnlineFind find = jsonFind.GetModel();

				List<PayablesPaidByCheckNumberOrOnlineDataRow> rows = new List<PayablesPaidByCheckNumberOrOnlineDataRow>();
				// The false argument selects check-number payments. Accounting_PayablesPaidOnline
				// passes true to the same List method with the same row type.
				rows = PayablesPaidByCheckNumberOrOnlineDataRow.List(find, false);
				if (!measureCSV)
				{
					resp = new AbstractMessageHandlerResponse("Accounting_PayablesPaidByCheckNumber", false, rows);
				}
				else
				{
					CSVOutputClass csv = new CSVOutputClass();
					foreach (PayablesPaidByCheckNumberOrOnlineDataRow row in rows)
					{
						row.WriteRecord(csv, row);
					}
					resp = new AbstractMessageHandlerResponse("Accounting_PayablesPaidByCheckNumber", false, csv);
				}
				resp.AddFilter(find);
			}
			else
			{
				resp = new AbstractMessageHandlerResponse("Accounting_PayablesPaidByCheckNumber", new OperationResponseListJsonModel(true, "No parameters given"));
			}
			return resp;
		}

		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_PayablesPaidOnline(JObject jObject)
		{
			AbstractMessageHandlerResponse resp = null;

			PayablesPaidOnlineFindJsonModel jsonFind = GetParameter<PayablesPaidOnlineFindJsonModel>(ParameterNames.findModel, jObject, null);
			bool measureCSV = GetParameter<bool>(ParameterNames.measureCSV, jObject, false);
			if (jsonFind != null)
			{
				PayablesPaidByCheckNumberOrOnlineFind find = jsonFind.GetModel();

				List<PayablesPaidByCheckNumberOrOnlineDataRow> rows = new List<PayablesPaidByCheckNumberOrOnlineDataRow>();
				// True selects the online-payment rows from the query that
				// Accounting_PayablesPaidByCheckNumber runs with false.
				rows = PayablesPaidByCheckNumberOrOnlineDataRow.List(find, true);
				if (!measureCSV)
				{
					resp = new AbstractMessageHandlerResponse("Accounting_PayablesPaidOnline", false, rows);
				}
				else
				{
					CSVOutputClass csv = new CSVOutputClass();
					foreach (PayablesPaidByCheckNumberOrOnlineDataRow row in rows)
					{
						row.WriteRecord(csv, row);
					}
					resp = new AbstractMessageHandlerResponse("Accounting_PayablesPaidOnline", false, csv);
				}
				resp.AddFilter(find);
			}
			else
			{
				resp = new AbstractMessageHandlerResponse("Accounting_PayablesPaidOnline", new OperationResponseListJsonModel(true, "No report parameters provided"));
			}
			return resp;
		}

		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_PayablesTotals(JObject jObject)
		{
			// Parameters are read under the short name ParameterNames.p, not the findModel name
			// the other handlers use.
			PayableTotalParameters parameters = GetParameter<PayableTotalParameters>(ParameterNames.p, jObject, null);
			AbstractMessageHandlerResponse resp = null;

			if(parameters == null)
			{
				resp = new AbstractMessageHandlerResponse("Accounting_PayablesTotals", new OperationResponseListJsonModel(true, "No parameters given"));
			}
			else if (!parameters.NormalizePeriods())
			{
				resp = new AbstractMessageHandlerResponse("Accounting_PayablesTotals", new OperationResponseListJsonModel(true, "Invalid parameters"));
			}
			else
			{
				resp = new AbstractMessageHandlerResponse("Accounting_PayablesTotals", false, PayableTotal.GetTotals(parameters));
			}

			return resp;
		}

		#endregion

		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_APPurchasesForLastYear(JObject jObject)
		{
			List<APPurchasesForLastYearJsonModel> list = new List<APPurchasesForLastYearJsonModel>();
			// Passes null criteria, so the list is not narrowed by anything in the request.
			foreach (APPurchasesForLastYear row in APPurchasesForLastYear.List(null))
			{
				list.Add(new APPurchasesForLastYearJsonModel(row));
			}
			return new AbstractMessageHandlerResponse("Accounting_APPurchasesForLastYear", false, list);
		}

		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse Accounting_AccountsReceivableARTotalsQuery(JObject jObject)
		{
			AbstractMessageHandlerResponse resp = null;
			AccountsReceivableARTotalsQueryFindJsonModel jsonFind = GetParameter<AccountsReceivableARTotalsQueryFindJsonModel>(ParameterNames.findModel, jObject, null);

			if (jsonFind != null)
			{
				AccountsReceivableARTotalsQueryFind find = jsonFind.GetModel();
				List<AccountsReceivableARTotalsQueryDataRow> rows = new List<AccountsReceivableARTotalsQueryDataRow>();

				// Replaces the empty list created above; the rows are then converted one by one to
				// their JSON models.
				rows = AccountsReceivableARTotalsQueryDataRow.List(find);
				List<AccountsReceivableARTotalsQueryDataRowJsonModel> json = new List<AccountsReceivableARTotalsQueryDataRowJsonModel>();
				foreach (AccountsReceivableARTotalsQueryDataRow row in rows)
				{
					json.Add(new AccountsReceivableARTotalsQueryDataRowJsonModel(row));
				}
				resp = new AbstractMessageHandlerResponse("Accounting_AccountsReceivableARTotalsQuery", false, json);
				resp.AddFilter(find);
			}
			else
			{
				resp = new AbstractMessageHandlerResponse("Accounting_AccountsReceivableARTotalsQuery", new OperationResponseListJsonModel(true, "Parameters were null"));
			}
			return resp;
		}
		#endregion
		#endregion
		#region static 

		/// <summary>
		/// Dispatch table filled once by the static constructor. Keys are lower-case and dotted,
		/// e.g. Accounting_PayablesDue becomes "accounting.payablesdue", and each value pairs the
		/// MethodInfo with its attribute.
		/// </summary>
		public static SortedDictionary<string, Tuple<MethodInfo, MessageHandlerMethod>> ApiMethods { get; private set; }


		/// <summary>
		/// Runs once per AppDomain before the first use of the class. Two marked methods whose
		/// names differ only in letter case would collide on the same key, so Add would throw and
		/// the type would fail to initialize.
		/// </summary>
		static ModelMessageHandler()
		{
			ApiMethods = new SortedDictionary<string, Tuple<MethodInfo, MessageHandlerMethod>>();
			foreach (MethodInfo method in typeof(ModelMessageHandler).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance))
			{
				MessageHandlerMethod mark = method.GetCustomAttribute<MessageHandlerMethod>();
				if (mark != null)
				{
					// Callers must therefore use dots where the method names have underscores.
					// Matching ignores case because IsApiMethod and GetMethodName also lower-case
					// the incoming name.
					ApiMethods.Add(method.Name.ToLower().Replace('_', '.'), new Tuple<MethodInfo, MessageHandlerMethod>(method, mark));
				}
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Retrieves the data from url and returns it as a base64 encoded string
		/// </summary>
		/// <returns></returns>
		protected string DownloadBase64Blob(string url)
		{
			// Stays null when the request, the read or the decode throws, since the catch below
			// swallows every exception.
			string ret = null;
			try
			{
				using (Stream stream = ((HttpWebResponse)WebRequest.Create(url).GetResponse()).GetResponseStream())
				{
					long pos = 0;
					// Restoring the position in the finally block only happens for seekable
					// streams; non-seekable network streams are read from wherever they are.
					if (stream.CanSeek)
					{
						pos = stream.Position;
						stream.Position = 0;
					}
					try
					{
						byte[] buffer = new byte[4096];
						int count = 0, nbytes;
						// Reads into the free tail of the buffer, starting at offset count. When
						// the buffer is full and the probe byte returned -1, the next Read asks
						// for zero bytes, gets 0 and ends the loop.
						while ((nbytes = stream.Read(buffer, count, buffer.Length - count)) > 0)
						{
							count += nbytes;
							if (count == buffer.Length)
							{
								// We filled the buffer, but have not seen the end of stream.
								// To avoid continually resizing the buffer a byte at a time,
								// read a byte.  If not end of stream, double the buffer size.
								int extraByte = stream.ReadByte();
								// Example: after 4096 bytes the probe byte exists, so the buffer
								// grows to 8192, the probe byte is stored at index 4096 and count
								// becomes 4097, where the next Read continues.
								if (extraByte != -1)
								{
									byte[] newBuffer = new byte[buffer.Length * 2];
									Buffer.BlockCopy(buffer, 0, newBuffer, 0, buffer.Length);
									Buffer.SetByte(newBuffer, count, (byte)extraByte);
									buffer = newBuffer;
									count++;
								}
							}
						}

						byte[] data = buffer;
						// Trims unused capacity. An exact fit, such as a body of exactly 4096
						// bytes, reuses the buffer without copying.
						if (buffer.Length != count)
						{
							// Shrink it back down
							data = new byte[count];
							Buffer.BlockCopy(buffer, 0, data, 0, count);
						}

						// Decodes with the platform default encoding, so the bytes are treated as
						// text rather than encoded here.
						ret = Encoding.Default.GetString(data);

						if (ret.Contains(","))
						{
							// Keeps only the text between the first and second commas. For
							// "prefix,payload" the result is "payload".
							ret = ret.Split(',')[1];
						}
					}
					finally
					{
						if (stream.CanSeek)
						{
							stream.Position = pos;
						}
					}
				}
			}
			catch (Exception)
			{
				ret = null;
			}

			return ret;
		}

		/// <summary>
		/// Besides the lookup, this sets IsGetDefaultParameters for the current call, so it must
		/// run before the handler is invoked.
		/// </summary>
		private bool IsApiMethod(string methodName)
		{
			bool ret = false;
			try
			{
				if (!String.IsNullOrWhiteSpace(methodName))
				{
					methodName = methodName.ToLower();
					if (methodName.EndsWith("parameters"))
					{
						// Replace removes every occurrence of "parameters", not only the suffix.
						// For example, "accounting.payablesbysupplierparameters" becomes
						// "accounting.payablesbysupplier".
						methodName = methodName.Replace("parameters", "");
						IsGetDefaultParameters = true;
					}
					else
					{
						IsGetDefaultParameters = false;
					}
					ret = ApiMethods.ContainsKey(methodName);
				}
			}
			catch (Exception)
			{
				ret = false;
				IsGetDefaultParameters = false;
			}
			return ret;
		}

		/// <summary>
		/// Must strip the name exactly as IsApiMethod does, because HandleMethodCall indexes
		/// ApiMethods with this result after IsApiMethod has checked the same key.
		/// </summary>
		private string GetMethodName(string methodName)
		{
			string ret = "";
			if (!String.IsNullOrWhiteSpace(methodName))
			{
				methodName = methodName.ToLower();
				if (methodName.EndsWith("parameters"))
				{
					ret = methodName.Replace("parameters", "");
				}
				else
				{
					ret = methodName;
				}
			}
			return ret;
		}

		/// <summary>
		/// Per-instance state rewritten on every dispatch, so it only describes the call currently
		/// being handled.
		/// </summary>
		private bool IsGetDefaultParameters { get; set; }

		/// <summary>
		/// Looks up the parameter's Name() ignoring case. A null jObject, or any exception during
		/// the lookup, gives false.
		/// </summary>
		protected bool HasProperty(Rfms.Model.Query.ParameterNames paramName, JObject jObject)
		{
			bool ret = false;

			try
			{
				if (jObject != null)
				{
					JToken val;
					ret = jObject.TryGetValue(paramName.Name(), StringComparison.InvariantCultureIgnoreCase, out val);
				}
			}
			catch (Exception)
			{
				ret = false;
			}

			return ret;
		}
		/// <summary>
		/// True as soon as any listed name is present. An empty list or a null jObject gives false.
		/// </summary>
		protected bool HasProperty(List<Rfms.Model.Query.ParameterNames> paramNames, JObject jObject)
		{
			bool ret = false;
			if (jObject != null)
			{
				foreach (ParameterNames param in paramNames)
				{
					if (HasProperty(param, jObject))
					{
						ret = true;
						break;
					}
				}
			}
			return ret;
		}
		/// <summary>
		/// Checks the query parameters first and falls back to the JSON object, so the parameter
		/// may come from either source.
		/// </summary>
		protected bool HasParameter(Rfms.Model.Query.ParameterNames paramName, JObject jObject, QueryParameters queryParameters)
		{
			bool ret = false;

			try
			{
				if ((queryParameters != null && queryParameters.HasParameter(paramName)) || HasProperty(paramName, jObject))
				{
					ret = true;
				}
			}
			catch (Exception)
			{
				ret = false;
			}

			return ret;
		}
		/// <summary>
		/// A null jObject gives false here without consulting queryParameters, even when they
		/// contain the parameter.
		/// </summary>
		protected bool HasParameter(List<Rfms.Model.Query.ParameterNames> paramNames, JObject jObject, QueryParameters queryParameters)
		{
			bool ret = false;
			if (jObject != null)
			{
				foreach (ParameterNames param in paramNames)
				{
					if (HasParameter(param, jObject, queryParameters))
					{
						ret = true;
						break;
					}
				}
			}
			return ret;
		}
		/// <summary>
		/// Returns defaultValue both when the property is absent and when conversion fails, e.g.
		/// the text "abc" requested as int, so callers cannot tell the two cases apart.
		/// </summary>
		protected T GetParameter<T>(ParameterNames paramName, JObject jObject, T defaultValue = default(T))
		{
			try
			{
				if (jObject != null && HasProperty(paramName, jObject))
				{
					return jObject.GetValue(paramName.Name(), StringComparison.OrdinalIgnoreCase).ToObject<T>();
				}
				else
				{
					return defaultValue;
				}
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Tries the names in list order and converts the first one present. A later name is never
		/// read, even if the first one fails to convert.
		/// </summary>
		protected T GetParameter<T>(List<ParameterNames> paramNames, JObject jObject, T defaultValue)
		{
			T ret = defaultValue;
			try
			{
				foreach (ParameterNames paramName in paramNames)
				{
					if (HasProperty(paramName, jObject))
					{
						ret = jObject.GetValue(paramName.Name(), StringComparison.OrdinalIgnoreCase).ToObject<T>();
						break;
					}
				}
			}
			catch (Exception)
			{
				ret = defaultValue;
			}
			return ret;
		}

		/// <summary>
		/// Entry point for each incoming message. It returns an error response rather than
		/// throwing: an unknown or null method name and any exception all become error responses.
		/// </summary>
		public AbstractMessageHandlerResponse HandleMethodCall(string defaultUsername, string messageId, string methodName, JObject jObject)
		{
			AbstractMessageHandlerResponse ret = null;
			try
			{
				// Runs for every call, including unknown methods: the "usr" parameter overrides
				// the default user for the database logon.
				Rfms.Database.DbLogon.Username = GetParameter<string>(ParameterNames.usr, jObject, defaultUsername);
				if (methodName != null)
				{
					if (IsApiMethod(methodName))
					{
						// When the request asks for rollback, the handler runs inside a
						// transaction that the finally block always rolls back, so its database
						// writes are discarded even on success.
						bool rollback = AbstractMessageHandler.IsRollback(jObject);
						SqlCommand cmd = null;
						LOG.Info("{messageId} calling method '{methodName}' with rollback {rollback}", messageId, methodName, rollback);
						try
						{
							if (rollback)
							{
								cmd = Rfms.Database.DbLogon.SqlCommand;
								Rfms.Database.DbLogon.BeginTransation(cmd);
							}
							// An exception thrown inside the handler surfaces from Invoke wrapped
							// in a TargetInvocationException and is turned into an error response
							// by the outer catch.
							ret = ApiMethods[GetMethodName(methodName)].Item1.Invoke(this, new object[] { jObject }) as AbstractMessageHandlerResponse;
						}
						finally
						{
							// The cmd check skips the rollback when no transaction command was
							// obtained.
							if (rollback && cmd != null)
							{
								Rfms.Database.DbLogon.RollBack(cmd);
								cmd.Dispose();
							}
						}
					}
					else
					{
						LOG.Error("Unknown method '{methodName}'", methodName);
						// Unregistered names, including "parameters" variants of unregistered
						// methods, are answered with this error and nothing is invoked.
						ret = new AbstractMessageHandlerResponse(methodName, true, "Unknown method '" + methodName + "' called", null);
					}
				}
				else
				{
					LOG.Error("Unknown method [null method name]");
					ret = new AbstractMessageHandlerResponse("null method name", true, "Unknown method [null method name]", null);
				}
			}
			catch (Exception ex)
			{
				LOG.Error(ex);
				// Wraps the exception, including any thrown while setting the username, into the
				// response for the requested method name.
				ret = new AbstractMessageHandlerResponse(methodName, ex);
			}
			return ret;
		}

		#endregion

		#region Electronic Commerce

		/// <summary>
		/// Registered as "ecommerce.productgetrecord". The prefix differs from the "ec832." used by
		/// the other handlers in this region, so callers must use that exact name.
		/// </summary>
		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse ECommerce_ProductGetRecord(JObject jObject)
		{
			// A missing or non-numeric rcdId becomes 0 before the lookup.
			EC832Product record = EC832Product.Get(GetParameter<int>(ParameterNames.rcdId, jObject, default(int)));
			if (record != null)
			{
				return new AbstractMessageHandlerResponse("ECommerce_ProductGetRecord", false, new EC832ProductJsonModel(record));
			}
			else
			{
				return new AbstractMessageHandlerResponse("ECommerce_ProductGetRecord", new OperationResponseListJsonModel(true, "E-Commerce Product record was not found"));
			}
		}

		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse EC832_ProductDeleteRecord(JObject jObject)
		{
			AbstractMessageHandlerResponse resp = null;
			EC832Product record = EC832Product.Get(GetParameter<int>(ParameterNames.rcdId, jObject, default(int)));
			if (record != null)
			{
				// The delete result is passed through unchanged on failure, so the caller receives
				// the model's own error messages.
				OperationResponseList list = record.Delete();
				if (!list.IsError)
				{
					resp = new AbstractMessageHandlerResponse("EC832_ProductDeleteRecord", new OperationResponseListJsonModel(false, "Deleted EC832 record"));
				}
				else
				{
					resp = new AbstractMessageHandlerResponse("EC832_ProductDeleteRecord", new OperationResponseListJsonModel(list));
				}
			}
			else
			{
				resp = new AbstractMessageHandlerResponse("EC832_ProductDeleteRecord", new OperationResponseListJsonModel(true, "EC832 record was not found"));
			}
			return resp;
		}

		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse EC832_ProductAddCostRecord(JObject jObject)
		{
			AbstractMessageHandlerResponse resp = null;
			EC_832ProdCostJsonModel json = GetParameter<EC_832ProdCostJsonModel>(ParameterNames.model, jObject, null);
			if (json != null)
			{
				// The JSON model builds the entity, and the product sequence number for the insert
				// is taken from that generated record.
				EC_832ProdCost record = json.GenerateModel();
				if (record != null)
				{
					int prodSeqNum = record.ProdSeqNum;
					OperationResponseList list = EC832Product.AddProdCostRecord(record, prodSeqNum);
					if (!list.IsError)
					{
						resp = new AbstractMessageHandlerResponse("EC832_ProductAddCostRecord", new OperationResponseListJsonModel(false, "Added EC832 Product Cost record"));
					}
					else
					{
						resp = new AbstractMessageHandlerResponse("EC832_ProductAddCostRecord", new OperationResponseListJsonModel(list));
					}
				}
			}
			else
			{
				resp = new AbstractMessageHandlerResponse("EC832_ProductAddCostRecord", new OperationResponseListJsonModel(true, "EC832 Product Cost record was not found"));
			}
			return resp;
		}

		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse EC832_ProductDeleteCostRecord(JObject jObject)
		{
			AbstractMessageHandlerResponse resp = null;
			// Looks up the cost record itself by rcdId, not the product that owns it.
			EC_832ProdCost record = EC_832ProdCost.Get(GetParameter<int>(ParameterNames.rcdId, jObject, default(int)));
			if (record != null)
			{
				OperationResponseList list = record.Delete();
				if (!list.IsError)
				{
					resp = new AbstractMessageHandlerResponse("EC832_ProductDeleteCostRecord", new OperationResponseListJsonModel(false, "Deleted EC832 Product Cost record"));
				}
				else
				{
					resp = new AbstractMessageHandlerResponse("EC832_ProductDeleteCostRecord", new OperationResponseListJsonModel(list));
				}
			}
			else
			{
				resp = new AbstractMessageHandlerResponse("EC832_ProductDeleteCostRecord", new OperationResponseListJsonModel(true, "EC832 Product Cost record was not found"));
			}
			return resp;
		}

		[MessageHandlerMethod]
		private AbstractMessageHandlerResponse EC832_ColorDeleteRecord(JObject jObject)
		{
			AbstractMessageHandlerResponse resp = null;
			EC832Color record = EC832Color.Get(GetParameter<int>(ParameterNames.rcdId, jObject, default(int)));
			if (record != null)
			{
				// As with the product delete, model errors are returned as they are and success
				// gets a fixed message.
				OperationResponseList list = record.Delete();
				if (!list.IsError)
				{
					resp = new AbstractMessageHandlerResponse("EC832_ColorDeleteRecord", new OperationResponseListJsonModel(false, "Deleted EC832 Color record"));
				}
				else
				{
					resp = new AbstractMessageHandlerResponse("EC832_ColorDeleteRecord", new OperationResponseListJsonModel(list));
				}
			}
			else
			{
				resp = new AbstractMessageHandlerResponse("EC832_ColorDeleteRecord", new OperationResponseListJsonModel(true, "EC832 Color record was not found"));
			}
			return resp;
		}
		#endregion
	}
}
