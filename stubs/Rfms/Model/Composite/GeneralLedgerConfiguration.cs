// Stand-in for the RFMS library (Rfms.Model.Composite): a general ledger report configuration with its headers and
// their accounts (the GLConfig, GLHead and GLHAct records), and the journal batch a posting made.
using Newtonsoft.Json;
using Rfms.Model.Common;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class GeneralLedgerConfigurationComposite
    {
        public GeneralLedgerConfigurationComposite()
        {
        }

        /// <summary>
        /// A new configuration; with default headers, one per account type holding the stored accounts of that type.
        /// </summary>
        public GeneralLedgerConfigurationComposite(bool withDefaultHeaders)
        {
            if (withDefaultHeaders)
            {
                List<AccountCode> codes = AccountCode.GetAccountCodes(false, false);
                foreach (GLAccountType type in Enum.GetValues(typeof(GLAccountType)))
                {
                    GeneralLedgerHeadComposite head = new GeneralLedgerHeadComposite { Title = type.ToString(), LineOrder = GeneralLedgerHeaders.Count + 1 };
                    head.GeneralLedgerAccounts.AddRange(codes.Where(c => c.AccountType == type).Select(c => new GeneralLedgerAccountComposite { AccountCode = c.Code }));
                    GeneralLedgerHeaders.Add(head);
                }
            }
        }

        public GeneralLedgerConfigurationComposite(GLConfig config)
        {
            SeqNum = config.SEQNUM;
            ConfigurationName = config.ConfigurationName;
            Description = config.Description;
        }

        public int SeqNum { get; set; }
        public string ConfigurationName { get; set; }
        public string Description { get; set; }
        public List<GeneralLedgerHeadComposite> GeneralLedgerHeaders { get; set; } = new List<GeneralLedgerHeadComposite>();

        [JsonIgnore]
        public List<string> AccountCodes
        {
            get
            {
                return GeneralLedgerHeaders.SelectMany(h => h.GeneralLedgerAccounts).Select(a => a.AccountCode).Distinct().ToList();
            }
        }

        /// <summary>
        /// Stores the configuration, its headers and accounts (replacing those stored before). A name is needed and the
        /// accounts must be stored.
        /// </summary>
        public OperationResponseList Save(bool ignoreWarnings)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, false, this);
            if (string.IsNullOrWhiteSpace(ConfigurationName))
            {
                result.AddResult("ConfigurationName", "A configuration name is needed");
            }
            AccountCode.CheckStored(AccountCodes, result);
            if (result.IsError)
            {
                return result;
            }
            GLConfig config = new GLConfig { SEQNUM = SeqNum, ConfigurationName = ConfigurationName, Description = Description };
            result.AddResults(config.Save());
            SeqNum = config.SEQNUM;
            DeleteChildren(SeqNum);
            foreach (GeneralLedgerHeadComposite head in GeneralLedgerHeaders)
            {
                GLHead record = new GLHead { GLConfigFileSeqNum = SeqNum, Title = head.Title, LineOrder = head.LineOrder };
                result.AddResults(record.Save());
                head.SeqNum = record.SeqNum;
                head.GLConfigFileSeqNum = SeqNum;
                foreach (GeneralLedgerAccountComposite account in head.GeneralLedgerAccounts)
                {
                    GLHAct act = new GLHAct { GLHeaderSeqNum = head.SeqNum, AccountCode = account.AccountCode };
                    result.AddResults(act.Save());
                    account.SeqNum = act.SeqNum;
                    account.GLHeaderSeqNum = head.SeqNum;
                }
            }
            result.Add(false, "Saved configuration " + SeqNum);
            return result;
        }

        /// <summary>
        /// Deletes the stored configuration of that number with its headers and accounts.
        /// </summary>
        public OperationResponseList GetAndDelete(int seqNum)
        {
            GLConfig config = GLConfig.Get(seqNum);
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, false, config);
            if (config == null)
            {
                result.AddResult("SeqNum", "GLConfig " + seqNum + " was not found");
                return result;
            }
            DeleteChildren(seqNum);
            result.AddResults(config.Delete());
            result.Add(false, "Deleted configuration " + seqNum);
            return result;
        }

        private static void DeleteChildren(int seqNum)
        {
            GLHAct.ListForGLConfig(new List<int> { seqNum }).ForEach(a => a.Delete());
            GLHead.ListForGLConfig(new List<int> { seqNum }).ForEach(h => h.Delete());
        }
    }

    public partial class GeneralLedgerHeadComposite
    {
        public GeneralLedgerHeadComposite()
        {
        }

        public GeneralLedgerHeadComposite(GLHead head)
        {
            Utilities.Populate(head, this);
        }

        public int SeqNum { get; set; }
        public int GLConfigFileSeqNum { get; set; }
        public string Title { get; set; }
        public int LineOrder { get; set; }
        public List<GeneralLedgerAccountComposite> GeneralLedgerAccounts { get; set; } = new List<GeneralLedgerAccountComposite>();
    }

    public partial class GeneralLedgerAccountComposite
    {
        public GeneralLedgerAccountComposite()
        {
        }

        public GeneralLedgerAccountComposite(GLHAct account)
        {
            Utilities.Populate(account, this);
        }

        public int SeqNum { get; set; }
        public int GLHeaderSeqNum { get; set; }
        public string AccountCode { get; set; }
    }

    public partial class JournalBatchPostings
    {
        public int BatchNumber { get; set; }
        public List<JournalBatchEntries> Entries { get; set; } = new List<JournalBatchEntries>();
    }
}
