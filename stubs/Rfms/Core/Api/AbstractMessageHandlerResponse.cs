// Stand-in for the RFMS library (Rfms.Core.Api): the answer of an API method, with the paging, zip and filter
// details that the service puts on the reply message.
using Rfms.Database;
using Rfms.JsonModel;
using Rfms.Model.Common;
using Rfms.Model.Query;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Core.Api
{
    public partial class AbstractMessageHandlerResponse
    {
        /// <summary>
        /// A list of results is paged when the call asked for ItemsPerPage: Results then holds the CurrentPage (from 1).
        /// Every reply adds an entry to the API log.
        /// </summary>
        public AbstractMessageHandlerResponse(string action, bool isError, object data, QueryParameters queryParameters)
        {
            new ApiLogEntry() { Method = action, Username = DbLogon.Username, Time = DateTime.Now, IsError = isError }.Save();
            MethodName = action;
            IsError = isError;
            Results = data;
            if (queryParameters != null)
            {
                Zip = queryParameters.Zip;
                LightWeight = queryParameters.LightWeight;
                IList list = data as IList;
                if (list != null && queryParameters.ItemsPerPage > 0)
                {
                    Paged = true;
                    ItemsPerPage = queryParameters.ItemsPerPage;
                    CurrentPage = Math.Max(queryParameters.CurrentPage, 1);
                    TotalItemCount = list.Count;
                    TotalPages = (list.Count + ItemsPerPage - 1) / ItemsPerPage;
                    Results = list.Cast<object>().Skip((CurrentPage - 1) * ItemsPerPage).Take(ItemsPerPage).ToList();
                }
            }
        }

        public AbstractMessageHandlerResponse(string action, bool isError, object data)
            : this(action, isError, data, null)
        {
        }

        public AbstractMessageHandlerResponse(string action, OperationResponseListJsonModel result)
            : this(action, result.IsError, result, null)
        {
        }

        public AbstractMessageHandlerResponse(string action, Exception e)
            : this(action, true, e.Message, null)
        {
        }

        public string MethodName { get; set; }
        public bool IsError { get; set; }
        public object Results { get; set; }
        public bool Zip { get; set; }
        public bool Paged { get; set; }
        public int CurrentPage { get; set; }
        public int ItemsPerPage { get; set; }
        public int TotalItemCount { get; set; }
        public int TotalPages { get; set; }
        public bool LightWeight { get; set; }
        public bool FilterDenied { get; set; }
        public bool SkipJsonSerialize { get; set; }
        public List<object> Filters { get; } = new List<object>();

        /// <summary>
        /// Records the find (filter) that chose the results.
        /// </summary>
        public void AddFilter(object filter)
        {
            Filters.Add(filter);
        }
    }
}
