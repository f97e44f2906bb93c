/*
 * Static helpers that each create a SqlParameter from the given command, fill in its name, type
 * and value, and append it to that command's Parameters collection. The four AddParameter
 * overloads differ only in whether they also set size and direction. Any property they leave unset
 * keeps the SqlParameter default, such as Input direction. The class also exposes byte constants
 * for field lengths.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace BioMetrixCore.DatabaseUtiliti
{
    public class SqlDataParameter
    {
        /// <summary>
        /// These constants are typed byte, so each length must stay within 0 to 255.
        /// </summary>
        public const byte NameLength = 100;
        public const byte AddressLength = 100;
        public const byte CharacterLength = 1;
        public const byte UserNameLength = 50;

        public SqlDataParameter()
        {
        }

        static public void AddParameter(SqlCommand cm,
                      string parameterName, SqlDbType type, int size, Object value)
        {
            // CreateParameter only builds the parameter. It is not attached until the
            // Parameters.Add call at the end, so each call adds exactly one entry to the command.
            SqlParameter sqlPara = cm.CreateParameter();
            sqlPara.ParameterName = parameterName;
            sqlPara.SqlDbType = type;
            sqlPara.Size = size;
            sqlPara.Value = value;
            cm.Parameters.Add(sqlPara);

        }

        static public void AddParameter(SqlCommand cm,
                      string parameterName, SqlDbType type, Object value)
        {
            SqlParameter sqlPara = cm.CreateParameter();
            sqlPara.ParameterName = parameterName;
            sqlPara.SqlDbType = type;            
            sqlPara.Value = value;
            cm.Parameters.Add(sqlPara);

        }

        static public void AddParameter(SqlCommand cm, ParameterDirection direction,
                     string parameterName, SqlDbType type, int size, Object value)
        {
            SqlParameter sqlPara = cm.CreateParameter();
            sqlPara.ParameterName = parameterName;
            sqlPara.SqlDbType = type;
            sqlPara.Size = size;
            sqlPara.Value = value;
            sqlPara.Direction = direction;
            cm.Parameters.Add(sqlPara);

        }

        static public void AddParameter(SqlCommand cm, ParameterDirection direction,
                      string parameterName, SqlDbType type, Object value)
        {
            SqlParameter sqlPara = cm.CreateParameter();
            sqlPara.ParameterName = parameterName;
            sqlPara.SqlDbType = type;
            sqlPara.Value = value;
            sqlPara.Direction = direction;
            cm.Parameters.Add(sqlPara);

        }
    }
}
