// Stand-in for the RFMS library (Rfms.Utility): helpers for raw SQL commands. These need SQL Server, which the stand-in database is not:
// executing a command fails as it would with no server.
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Rfms.Utility
{
    public static partial class SqlHelper
    {
        /// <summary>
        /// Appends "(column [NOT] IN (@S0, @S1, ...) [OR column IS NULL])" to the command's text, with a parameter
        /// for each value; an empty list matches nothing (with not, everything).
        /// </summary>
        public static void AddSqlInClause<T>(SqlCommand command, string parameterPrefix, string column, List<T> values, bool not, bool orNull)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < values.Count; i++)
            {
                names.Add(parameterPrefix + i);
                command.Parameters.AddWithValue(parameterPrefix + i, values[i]);
            }
            string clause = (names.Count == 0) ? (not ? "1=1" : "1=0") : column + (not ? " NOT IN (" : " IN (") + string.Join(", ", names) + ")";
            command.CommandText += "(" + clause + (orNull ? " OR " + column + " IS NULL)" : ")");
        }

        public static int ExecuteUpdate(SqlCommand command)
        {
            return command.ExecuteNonQuery();
        }
    }
}
