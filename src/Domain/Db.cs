/*
 * Opens a new PostgreSQL connection from the "CAS" connection string for each call, binds the
 * values, runs one statement and disposes the connection before returning. Table fills a DataTable
 * through an adapter, Scalar returns a single value and Execute discards any result. No connection
 * or transaction is shared between calls, so two calls in a row are independent of each other.
 */
using System.Configuration;
using System.Data;
using Npgsql;

namespace Datamate.Mediware.CAS.Domain
{
    /// <summary>
    /// Runs the data layer's SQL on the PostgreSQL database named by the connection string "CAS".
    /// The values are passed as the parameters @p0, @p1, ... in their order.
    /// </summary>
    internal static class Db
    {
        private static NpgsqlCommand Command(NpgsqlConnection connection, string sql, object[] values)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
            {
                // Index i binds @p{i}, so a placeholder used twice in the SQL is bound once. For
                // example, GetPatientById reuses @p2, and AddWithValue infers each type from the
                // value.
                command.Parameters.AddWithValue("p" + i, values[i]);
            }
            return command;
        }

        private static NpgsqlConnection Open()
        {
            NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["CAS"].ConnectionString);
            connection.Open();
            return connection;
        }

        public static DataTable Table(string sql, params object[] values)
        {
            DataTable table = new DataTable();
            using (NpgsqlConnection connection = Open())
            {
                new NpgsqlDataAdapter(Command(connection, sql, values)).Fill(table);
            }
            return table;
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = Open())
            {
                // ExecuteScalar gives null when no row comes back, and Convert.ToInt32(null) then
                // yields 0 for an unknown bill.
                return Command(connection, sql, values).ExecuteScalar();
            }
        }

        public static void Execute(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = Open())
            {
                Command(connection, sql, values).ExecuteNonQuery();
            }
        }
    }
}
