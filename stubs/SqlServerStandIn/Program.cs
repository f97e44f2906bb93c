// Stand-in for SQL Server (not the real server): a small TDS server on 127.0.0.1 that hands the SQL
// it receives to SQLite. Usage: SqlServerStandIn <database file> [port]; a new file gets Schema.sql.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public static class Program
    {
        private static readonly object Gate = new object();
        // SQL_Latin1_General_CP1_CI_AS: varchar values travel in code page 1252.
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static Encoding varcharEncoding;
        private static string connectionString;

        public static void Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : "hr.db";
            int port = args.Length > 1 ? int.Parse(args[1]) : 1433;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            varcharEncoding = Encoding.GetEncoding(1252);
            bool isNew = !File.Exists(path);
            connectionString = new SqliteConnectionStringBuilder { DataSource = path }.ToString();
            if (isNew)
            {
                using (var db = new SqliteConnection(connectionString))
                {
                    db.Open();
                    var cmd = db.CreateCommand();
                    cmd.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql"));
                    cmd.ExecuteNonQuery();
                }
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + ", database " + path);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// One client: PRELOGIN, LOGIN7, then SQL batches and RPCs until it hangs up.
        /// </summary>
        private static void Serve(TcpClient client)
        {
            using (client)
            using (var db = new SqliteConnection(connectionString))
            {
                db.Open();
                Stream stream = client.GetStream();
                try
                {
                    while (true)
                    {
                        byte[] payload = ReadMessage(stream, out byte type);
                        var m = new MemoryStream();
                        var w = new BinaryWriter(m);
                        switch (type)
                        {
                            case 0x12: // PRELOGIN: version 11.0, encryption not supported (no TLS), no instance, no MARS
                                w.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
                                                     11, 0, 0, 0, 0, 0, 2, 0, 0 });
                                break;
                            case 0x10: // LOGIN7: any login is accepted
                                Token(w, 0xE3, b => { b.Write((byte)1); BVarChar(b, "HR"); BVarChar(b, "master"); });
                                Token(w, 0xE3, b => { b.Write((byte)7); b.Write((byte)5); b.Write(Collation); b.Write((byte)0); });
                                Token(w, 0xAD, b =>
                                {
                                    b.Write((byte)1);
                                    b.Write(new byte[] { 0x74, 0, 0, 4 });
                                    BVarChar(b, "SqlServerStandIn");
                                    b.Write(new byte[] { 11, 0, 0, 0 });
                                });
                                Done(w, 0xFD, 0, 0);
                                break;
                            case 0x01: // SQL batch
                                int skip = BitConverter.ToInt32(payload, 0);
                                Execute(db, w, Encoding.Unicode.GetString(payload, skip, payload.Length - skip),
                                        new List<KeyValuePair<string, object>>(), 0xFD);
                                break;
                            case 0x03:
                                Rpc(db, w, payload);
                                break;
                            case 0x06: // attention
                                Done(w, 0xFD, 0x20, 0);
                                break;
                        }
                        Send(stream, m.ToArray());
                    }
                }
                catch (IOException) { }
            }
        }

        /// <summary>
        /// sp_executesql: statement, declarations, then the named values. Other procedures are unknown here.
        /// </summary>
        private static void Rpc(SqliteConnection db, BinaryWriter w, byte[] payload)
        {
            var r = new BinaryReader(new MemoryStream(payload));
            r.ReadBytes(r.ReadInt32() - 4);
            int nameLength = r.ReadUInt16();
            string proc = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "?")
                                               : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
            r.ReadUInt16();
            var values = new List<KeyValuePair<string, object>>();
            string error = null;
            try
            {
                while (r.BaseStream.Position < r.BaseStream.Length)
                {
                    string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                    // The parameter's status byte, which marks output parameters, is skipped, and
                    // no return-value tokens are sent back. SQL Server would return output
                    // parameter values; here they are not returned.
                    r.ReadByte();
                    values.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
                }
            }
            catch (NotSupportedException e)
            {
                error = "Unsupported " + e.Message + ".";
            }
            bool ok = false;
            if (error == null && proc == "sp_executesql" && values.Count > 0)
                ok = Execute(db, w, (string)values[0].Value, values.Skip(2), 0xFF);
            else
                Error(w, error ?? "Could not find stored procedure '" + proc + "'.");
            // The return status is always 0, whether or not the statement succeeded.
            w.Write((byte)0x79);
            w.Write(0);
            Done(w, 0xFE, (ushort)(ok ? 0 : 2), 0);
        }

        private static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                case 0x6D: // FLTN
                    r.ReadByte();
                    byte[] b = r.ReadBytes(r.ReadByte());
                    if (b.Length == 0) return null;
                    if (type == 0x6D) return b.Length == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                    return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b, 0)
                         : b.Length == 4 ? BitConverter.ToInt32(b, 0) : BitConverter.ToInt64(b, 0);
                case 0xA7: // varchar
                case 0xAF: // char
                case 0xE7: // nvarchar
                case 0xEF: // nchar
                case 0xA5: // varbinary
                case 0xAD: // binary
                    int max = r.ReadUInt16();
                    if (type != 0xA5 && type != 0xAD) r.ReadBytes(5);
                    byte[] data = max == 0xFFFF ? ReadPlp(r) : ReadLength(r, r.ReadUInt16(), 0xFFFF);
                    return Text(type, data);
                case 0x23: // text
                case 0x63: // ntext
                    r.ReadInt32();
                    r.ReadBytes(5);
                    return Text(type, ReadLength(r, r.ReadInt32(), -1));
                default:
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
        }

        private static byte[] ReadLength(BinaryReader r, int length, int nullLength)
        {
            return length == nullLength ? null : r.ReadBytes(length);
        }

        private static byte[] ReadPlp(BinaryReader r)
        {
            if (r.ReadUInt64() == ulong.MaxValue) return null;
            var m = new MemoryStream();
            for (int n = r.ReadInt32(); n > 0; n = r.ReadInt32())
                m.Write(r.ReadBytes(n), 0, n);
            return m.ToArray();
        }

        private static object Text(byte type, byte[] data)
        {
            if (data == null || type == 0xA5 || type == 0xAD) return data;
            return type == 0xE7 || type == 0xEF || type == 0x63 ? Encoding.Unicode.GetString(data) : varcharEncoding.GetString(data);
        }

        /// <summary>
        /// Runs one statement on SQLite. Rows come back as bigint, float or nvarchar(max) columns,
        /// chosen from the values; a failure comes back as an ERROR token with SQLite's message.
        /// </summary>
        private static bool Execute(SqliteConnection db, BinaryWriter w, string sql,
                                    IEnumerable<KeyValuePair<string, object>> parameters, byte doneToken)
        {
            // Statements from all clients run one at a time under this lock, whereas SQL Server
            // runs sessions concurrently.
            lock (Gate)
            {
                try
                {
                    using (var cmd = db.CreateCommand())
                    {
                        // SQL Server accepts T-SQL as written. Here only ISNULL and GETDATE are
                        // rewritten for SQLite, so other T-SQL-only syntax, such as TOP, reaches
                        // SQLite unchanged and fails.
                        sql = Regex.Replace(sql, @"\bISNULL\s*\(", "IFNULL(", RegexOptions.IgnoreCase);
                        cmd.CommandText = Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)", "datetime('now', 'localtime')", RegexOptions.IgnoreCase);
                        foreach (var p in parameters)
                            cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                        using (var reader = cmd.ExecuteReader())
                        {
                            var rows = new List<object[]>();
                            while (reader.Read())
                            {
                                var row = new object[reader.FieldCount];
                                reader.GetValues(row);
                                rows.Add(row);
                            }
                            if (reader.FieldCount > 0)
                                WriteRows(w, reader, rows);
                            Done(w, doneToken, 0x10, reader.FieldCount > 0 ? rows.Count : reader.RecordsAffected);
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    Error(w, e.Message);
                    Done(w, doneToken, 2, 0);
                    return false;
                }
            }
        }

        private static void WriteRows(BinaryWriter w, SqliteDataReader reader, List<object[]> rows)
        {
            int count = reader.FieldCount;
            var kinds = new char[count];
            w.Write((byte)0x81);
            w.Write((ushort)count);
            for (int c = 0; c < count; c++)
            {
                var values = rows.Select(x => x[c]).Where(v => v != DBNull.Value).ToList();
                // Column types come from the returned values, not from the table. SQL Server would
                // report an int column as int and a datetime column as datetime. Here integers
                // arrive as bigint (Int64 in a DataTable), dates arrive as nvarchar text, and a
                // column with only nulls becomes nvarchar(max).
                kinds[c] = values.Count == 0 ? 's' : values.All(v => v is long) ? 'i' : values.All(v => v is long || v is double) ? 'f' : 's';
                w.Write(0);
                w.Write((ushort)1);
                if (kinds[c] == 's')
                {
                    w.Write((byte)0xE7);
                    w.Write((ushort)0xFFFF);
                    w.Write(Collation);
                }
                else
                {
                    w.Write(kinds[c] == 'i' ? (byte)0x26 : (byte)0x6D);
                    w.Write((byte)8);
                }
                BVarChar(w, reader.GetName(c));
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);
                for (int c = 0; c < count; c++)
                {
                    object v = row[c];
                    if (kinds[c] == 's')
                    {
                        if (v == DBNull.Value)
                        {
                            w.Write(ulong.MaxValue);
                            continue;
                        }
                        byte[] data = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                        w.Write((ulong)data.Length);
                        if (data.Length > 0)
                        {
                            w.Write(data.Length);
                            w.Write(data);
                        }
                        w.Write(0);
                    }
                    else if (v == DBNull.Value)
                        w.Write((byte)0);
                    else
                    {
                        w.Write((byte)8);
                        if (kinds[c] == 'i') w.Write((long)v);
                        else w.Write(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        private static void Error(BinaryWriter w, string message)
        {
            Token(w, 0xAA, b =>
            {
                // Every failure carries error number 50000, class 16 and state 1. SQL Server
                // reports the number of the actual error, so here SqlException.Number cannot tell
                // failures apart.
                b.Write(50000);
                b.Write((byte)1);
                b.Write((byte)16);
                b.Write((ushort)message.Length);
                b.Write(Encoding.Unicode.GetBytes(message));
                BVarChar(b, "SqlServerStandIn");
                BVarChar(b, "");
                b.Write(1);
            });
        }

        private static void Done(BinaryWriter w, byte token, ushort status, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write((ushort)0xC1);
            w.Write(count);
        }

        private static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
        {
            var m = new MemoryStream();
            body(new BinaryWriter(m));
            w.Write(token);
            w.Write((ushort)m.Length);
            w.Write(m.ToArray());
        }

        private static void BVarChar(BinaryWriter w, string text)
        {
            w.Write((byte)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>
        /// A message is one or more packets of an 8-byte header and data; the last has status bit 1.
        /// </summary>
        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            var payload = new MemoryStream();
            byte status;
            do
            {
                var header = new byte[8];
                stream.ReadExactly(header);
                type = header[0];
                status = header[1];
                var data = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(data);
                payload.Write(data);
            }
            while ((status & 1) == 0);
            return payload.ToArray();
        }

        private static void Send(Stream stream, byte[] data)
        {
            const int size = 4096 - 8;
            int offset = 0;
            byte packet = 1;
            do
            {
                int n = Math.Min(size, data.Length - offset);
                bool last = offset + n >= data.Length;
                stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, packet++, 0 });
                stream.Write(data, offset, n);
                offset += n;
            }
            while (offset < data.Length);
        }
    }
}
