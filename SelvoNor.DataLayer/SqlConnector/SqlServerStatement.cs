using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace SelvoNor.DataLayer.SqlConnector
{
    /// <summary>
    /// An UPDATE of every row of a table, built from the fields added to it. Each value is sent as a parameter.
    /// Run it with <see cref="GenericConnector.Interfaces.IDatabaseConnection.ExecuteStatement"/>.
    /// </summary>
    public class SqlServerStatement
    {
        private readonly string table;
        private readonly List<Tuple<string, object, SqlDbType>> fields = new List<Tuple<string, object, SqlDbType>>();

        /// <summary>
        /// Starts a statement on <paramref name="table"/>.
        /// </summary>
        /// <exception cref="NotSupportedException"><paramref name="type"/> is not <see cref="StatementType.Update"/>.</exception>
        public SqlServerStatement(string table, StatementType type)
        {
            if (type != StatementType.Update)
            {
                throw new NotSupportedException("Only UPDATE statements are supported.");
            }
            this.table = table;
        }

        /// <summary>
        /// Sets a text field.
        /// </summary>
        public void AddField(string field, string value)
        {
            AddField(field, value, SqlDbType.NVarChar);
        }

        /// <summary>
        /// Sets a field of the given type; a null value sets NULL.
        /// </summary>
        public void AddField(string field, object value, SqlDbType type)
        {
            fields.Add(Tuple.Create(field, value, type));
        }

        /// <summary>
        /// Makes the command: <c>UPDATE table SET field1 = @p0, field2 = @p1 ...</c>. The table and field
        /// names are written as given.
        /// </summary>
        internal SqlCommand CreateCommand()
        {
            if (fields.Count == 0)
            {
                throw new InvalidOperationException("The statement has no fields.");
            }

            SqlCommand command = new SqlCommand();
            StringBuilder text = new StringBuilder("UPDATE ").Append(table).Append(" SET ");
            for (int i = 0; i < fields.Count; i++)
            {
                string parameter = "@p" + i;
                if (i > 0)
                {
                    text.Append(", ");
                }
                text.Append(fields[i].Item1).Append(" = ").Append(parameter);
                SqlServerParameters.MakeParam(command, parameter, fields[i].Item2, fields[i].Item3);
            }
            command.CommandText = text.ToString();
            command.CommandType = CommandType.Text;
            return command;
        }
    }
}
