// Stand-in for the RFMS library (Rfms.Utility): helpers for raw SQL commands. These need SQL Server, which the stand-in database is not:
// executing a command fails as it would with no server.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Rfms.Utility
{
    public static class SqlHelper
    {
        public static void AddSqlInClause<T>(SqlCommand command, string parameterPrefix, string column, List<T> values, bool not, bool orNull)
        {
            throw new NotImplementedException();
        }

        public static int ExecuteUpdate(SqlCommand command)
        {
            throw new NotImplementedException();
        }
    }
}
