// Stand-in for the RFMS library (Rfms.Model): a record of the RFMS database. The stand-in database keeps it in the
// table named by [Table] (else the type's name) under the property marked [Key]; fields that a client sends and no
// member names are kept with the record, so what is saved comes back on Get. A record is locked by its table and key.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.Database;
using Rfms.Locking;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;

namespace Rfms.Model
{
    public abstract class Record<T> : ILockable where T : Record<T>
    {
        private static readonly PropertyInfo KEY = typeof(T).GetProperties().First(p => p.GetCustomAttribute<KeyAttribute>() != null);
        private static readonly string TABLE = (typeof(T).GetCustomAttribute<TableAttribute>() != null) ? typeof(T).GetCustomAttribute<TableAttribute>().Name : typeof(T).Name;

        [JsonExtensionData]
        private IDictionary<string, JToken> _fields = new Dictionary<string, JToken>();

        public static T Get(object key)
        {
            return DbLogon.Find<T>(TABLE, KEY.Name, key);
        }

        public static List<T> List()
        {
            return DbLogon.Select<T>(TABLE);
        }

        /// <summary>
        /// Stores the record; a new record (zero key) is given the next number. The outcome's Model is the record.
        /// </summary>
        public virtual OperationResponseList Save()
        {
            object key = DbLogon.Store(TABLE, KEY.Name, this);
            KEY.SetValue(this, new JValue(key).ToObject(KEY.PropertyType));
            return new OperationResponseList { Model = this };
        }

        /// <summary>
        /// Stores the record as Save() does; the stand-in has no warnings to ignore.
        /// </summary>
        public virtual OperationResponseList Save(bool ignoreWarnings)
        {
            return Save();
        }

        /// <summary>
        /// True when a record with this one's key is stored.
        /// </summary>
        [JsonIgnore]
        public bool ExistsInDatabase
        {
            get
            {
                return Get(KEY.GetValue(this)) != null;
            }
        }

        /// <summary>
        /// Deletes the record as Delete() does: a record kept while others use it overrides this.
        /// </summary>
        public virtual OperationResponseList Delete(bool ignoreUsage)
        {
            return Delete();
        }

        /// <summary>
        /// The lock on this record: the LockType named as its table, else its table and key as the number.
        /// </summary>
        public virtual LockEntry ToLockEntry()
        {
            string key = System.Convert.ToString(KEY.GetValue(this), System.Globalization.CultureInfo.InvariantCulture);
            LockType lockType;
            bool named = Enum.TryParse(TABLE, out lockType);
            return new LockEntry(named ? lockType : LockType.None, null, null, 0, null, "", true, named ? key : TABLE + " " + key, 0, "");
        }

        public virtual OperationResponseList Delete()
        {
            OperationResponseList result = new OperationResponseList();
            if (!DbLogon.Remove(TABLE, KEY.Name, KEY.GetValue(this)))
            {
                result.Add(true, typeof(T).Name + " record was not found");
            }
            return result;
        }
    }
}
