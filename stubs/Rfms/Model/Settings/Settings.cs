// Stand-in for the RFMS library (Rfms.Model.Settings): the system information and the lookup lists a client refreshes
// its cache from (the lists the service sends with configdataupdate, and the measure products of the cache update).
using Rfms.Core.Api.SchedulePro;
using Rfms.Database;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Legacy.Measure;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.Modules.Config;
using Rfms.Model.Modules.OrderEntry;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Rfms.Model.Settings
{
    /// <summary>
    /// The service's machine, database and RFMS version (as GetServiceInformation gives them) and the common settings.
    /// </summary>
    public partial class SystemInformation
    {
        public SystemInformation()
        {
            Dictionary<string, object> info = DbLogon.GetServiceInformation();
            MachineName = (string)info["MachineName"];
            Database = (string)info["Database"];
            RfmsVersion = (string)info["RfmsVersion"];
            UseEnglishDates = DbLogon.SystemConfiguration.CommonSettings.UseEnglishDates;
            UsePaperless = DbLogon.SystemConfiguration.CommonSettings.UsePaperless;
        }

        public string MachineName { get; set; }
        public string Database { get; set; }
        public string RfmsVersion { get; set; }
        public bool UseEnglishDates { get; set; }
        public bool UsePaperless { get; set; }
    }

    public enum CacheRefreshEnum
    {
        Salespersons,
        ProductCodes,
        InventoryCodes,
        ServiceCodes,
        CustomerTypes,
        UpTypes,
        Receipts,
        CreditCardConfigs,
        AdSources,
        LineGroups,
        Crewnames,
        RecurringNotes,
        Products
    }

    public static class CacheRefresh
    {
        private static readonly Dictionary<CacheRefreshEnum, Func<object>> LISTS = new Dictionary<CacheRefreshEnum, Func<object>>
        {
            { CacheRefreshEnum.Salespersons, () => User.List(true) },
            { CacheRefreshEnum.ProductCodes, () => LegacyProductCode.ListProductCodes() },
            { CacheRefreshEnum.InventoryCodes, () => LegacyProductCode.ListInventoryCodes() },
            { CacheRefreshEnum.ServiceCodes, () => LegacyProductCode.ListServiceCodes() },
            { CacheRefreshEnum.CustomerTypes, () => LegacyCustomerType.ToJsonModel(JobType.List(true)) },
            { CacheRefreshEnum.UpTypes, () => LegacyUpType.ToJsonModel(CMUPTYPE.List(true)) },
            { CacheRefreshEnum.Receipts, () => LegacyReceiptConfig.ToJsonModel(ReceiptConfig.List(true)) },
            { CacheRefreshEnum.CreditCardConfigs, () => CreditCardConfJsonModel.ToJsonModel(CreditCardConf.List()) },
            { CacheRefreshEnum.AdSources, () => LegacyAdSource.ToJsonModel(AdSource.List(true)) },
            { CacheRefreshEnum.LineGroups, () => LineGroupJsonModel.ToJsonModel(LineGroup.List(true)) },
            { CacheRefreshEnum.Crewnames, () => XCrew.ListCrewnames(true) },
            { CacheRefreshEnum.RecurringNotes, () => StandardNote.List().Select(n => new LegacyRecurringNote(n)).ToList() },
            { CacheRefreshEnum.Products, () => ProductWithColors.GetMeasureProducts(MeasureStatusFlag.FullCacheSync) }
        };

        /// <summary>
        /// The lists asked for, by name. With refreshClients the measure products the clients hold are marked to be
        /// sent to them again by the next cache update.
        /// </summary>
        public static Dictionary<string, object> Fetch(List<CacheRefreshEnum> refreshList, bool refreshClients)
        {
            if (refreshClients && refreshList.Contains(CacheRefreshEnum.Products))
            {
                foreach (Product product in Product.List().Where(p => p.MeasureProduct == MeasureProductFlag.Synced))
                {
                    product.SetMeasureProduct(true);
                }
            }
            return refreshList.Distinct().ToDictionary(r => r.ToString(), r => LISTS[r]());
        }
    }
}
