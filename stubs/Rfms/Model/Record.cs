// Stand-in for the RFMS library (Rfms.Model): a record of the RFMS database. The stand-in database keeps it in the
// table named by [Table] (else the type's name) under the property marked [Key]; fields that a client sends and no
// member names are kept with the record, so what is saved comes back on Get.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.Database;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;

namespace Rfms.Model
{
    public abstract class Record<T> where T : Record<T>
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
        /// Stores the record; a new record (zero key) is given the next number.
        /// </summary>
        public virtual OperationResponseList Save()
        {
            object key = DbLogon.Store(TABLE, KEY.Name, this);
            KEY.SetValue(this, new JValue(key).ToObject(KEY.PropertyType));
            return new OperationResponseList();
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
