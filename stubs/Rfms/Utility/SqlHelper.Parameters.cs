// Stand-in for the RFMS library (Rfms.Utility): a parameter of a raw SQL command (null is sent as DBNull).
using System;
using System.Data.SqlClient;

namespace Rfms.Utility
{
    public static partial class SqlHelper
    {
        public static void AddWithValue(SqlCommand command, string name, object value)
        {
            command.Parameters.AddWithValue(name, value ?? DBNull.Value);
        }
    }
}
