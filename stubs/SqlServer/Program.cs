// Stand-in for Microsoft SQL Server: the TDS endpoint that the FenroRia code talks to, backed by PostgreSQL.
// It listens on 127.0.0.1 (port 1433, or the first argument, or SQLSERVER_PORT), speaks TDS 7.4 without
// encryption to System.Data.SqlClient (also inside MARS/SMP sessions) and runs every statement on
// PostgreSQL through Npgsql (see Translator.cs for the statement forms it rewrites).
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;

static class Program
{
    public static string PgConnection = Environment.GetEnvironmentVariable("PG_CONNECTION")
        ?? "Host=/var/run/postgresql;Username=" + Environment.UserName;
    public static string SchemaFile;

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0])
            : int.Parse(Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433");
        SchemaFile = Environment.GetEnvironmentVariable("FENRORIA_SQL") ?? FindSchemaFile();
        // Listens on the loopback address only, so clients on other machines cannot connect,
        // whereas SQL Server can accept them on its network interfaces.
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, PostgreSQL: {PgConnection}, schema: {SchemaFile ?? "(none)"}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new TdsConnection(client).Run()) { IsBackground = true }.Start();
        }
    }

    // FenroRia.sql lies beside the project file; the program runs from bin/<config>/net10.0 below it.
    static string FindSchemaFile()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "SqlServer.csproj")))
                return Path.Combine(dir.FullName, "FenroRia.sql");
        return null;
    }
}

/// <summary>One client connection: TDS packets, optionally wrapped in SMP (MARS) sessions.</summary>
class TdsConnection
{
    const int RawSession = -1;
    static readonly object SetupLock = new object();
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

    class Session { public uint SentSeq, ReceivedSeq; public MemoryStream Message = new MemoryStream(); }

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly Dictionary<int, Session> sessions = new Dictionary<int, Session>();
    int packetSize = 4096;
    string database;
    NpgsqlConnection pg;

    public TdsConnection(TcpClient client) { this.client = client; stream = client.GetStream(); }

    public void Run()
    {
        try
        {
            sessions[RawSession] = new Session();
            while (true)
            {
                int first = stream.ReadByte();
                if (first < 0) break;
                if (first == 0x53) // SMP header: SMID, FLAGS, SID, LENGTH, SEQNUM, WNDW
                {
                    byte[] h = ReadExactly(15);
                    byte flags = h[0];
                    int sid = BitConverter.ToUInt16(h, 1);
                    int length = BitConverter.ToInt32(h, 3);
                    uint seq = BitConverter.ToUInt32(h, 7);
                    byte[] payload = ReadExactly(length - 16);
                    if ((flags & 0x01) != 0) sessions[sid] = new Session();          // SYN
                    else if ((flags & 0x04) != 0) sessions.Remove(sid);               // FIN
                    else if ((flags & 0x08) != 0 && sessions.TryGetValue(sid, out var s)) // DATA
                    {
                        s.ReceivedSeq = seq;
                        SendSmp(sid, 0x02, null);                                     // ACK: widen the window
                        Feed(sid, payload);
                    }
                }
                else
                {
                    byte[] h = ReadExactly(7);
                    int length = (h[1] << 8) | h[2];
                    byte[] packet = new byte[length];
                    packet[0] = (byte)first;
                    Array.Copy(h, 0, packet, 1, 7);
                    Array.Copy(ReadExactly(length - 8), 0, packet, 8, length - 8);
                    Feed(RawSession, packet);
                }
            }
        }
        catch (Exception e) when (e is IOException || e is EndOfStreamException || e is SocketException) { }
        catch (Exception e) { Console.WriteLine("connection failed: " + e); }
        finally { pg?.Dispose(); client.Close(); }
    }

    byte[] ReadExactly(int n)
    {
        byte[] buffer = new byte[n];
        stream.ReadExactly(buffer, 0, n);
        return buffer;
    }

    // Collects TDS packets (8-byte header each) until the end-of-message bit, then handles the message.
    void Feed(int sid, byte[] data)
    {
        Session s = sessions[sid];
        for (int pos = 0; pos + 8 <= data.Length;)
        {
            byte type = data[pos], status = data[pos + 1];
            int length = (data[pos + 2] << 8) | data[pos + 3];
            if (length < 8 || pos + length > data.Length) throw new IOException("bad TDS packet");
            s.Message.Write(data, pos + 8, length - 8);
            pos += length;
            if ((status & 0x01) != 0)
            {
                byte[] message = s.Message.ToArray();
                s.Message = new MemoryStream();
                Handle(sid, type, message);
            }
        }
    }

    void Handle(int sid, byte type, byte[] message)
    {
        var w = new TokenWriter();
        try { Dispatch(w, type, message); }
        catch (Exception e) when (type == 0x01 || type == 0x03) // a request this stand-in can't read
        {
            w.Reset();
            w.Error(50002, e.Message);
            w.Done(type == 0x03 ? (byte)0xFE : (byte)0xFD, 0x0002, 0);
        }
        Send(sid, w.ToArray());
    }

    void Dispatch(TokenWriter w, byte type, byte[] message)
    {
        switch (type)
        {
            case 0x12: PreLogin(w); break;
            case 0x10: Login(w, message); break;
            case 0x01: // SQL batch: ALL_HEADERS, then the text
                {
                    int skip = BitConverter.ToInt32(message, 0);
                    Execute(w, Encoding.Unicode.GetString(message, skip, message.Length - skip), new Dictionary<string, object>(), null);
                    break;
                }
            case 0x03: Rpc(w, message); break;
            case 0x06: w.Done(0xFD, 0x0020, 0); break; // attention: everything was already answered
            // Transaction requests are acknowledged without beginning, committing or rolling back
            // anything, and each statement commits on its own in PostgreSQL. A rollback through
            // SqlClient therefore does not undo earlier statements, as it would in SQL Server.
            case 0x0E: w.Done(0xFD, 0, 0); break;      // transaction manager request: no transactions here
            default: w.Error(50000, "The SQL Server stand-in does not handle TDS message type " + type); w.Done(0xFD, 0x0002, 0); break;
        }
    }

    /// <summary>
    /// The answer never offers encryption, so a client whose connection string requires it fails
    /// here, while SQL Server can negotiate TLS at this step.
    /// </summary>
    void PreLogin(TokenWriter w)
    {
        // Options: VERSION (6 bytes), ENCRYPTION = NOT_SUP, INSTOPT = 0, THREADID (empty), MARS = 1
        byte[][] values = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 1 } };
        int offset = values.Length * 5 + 1;
        for (int i = 0; i < values.Length; i++)
        {
            w.Bytes((byte)i, (byte)(offset >> 8), (byte)offset, (byte)(values[i].Length >> 8), (byte)values[i].Length);
            offset += values[i].Length;
        }
        w.Bytes(0xFF);
        foreach (var v in values) w.Bytes(v);
    }

    /// <summary>
    /// Only the packet size and the database name are read. The login name and password are never
    /// checked, whereas SQL Server rejects wrong credentials, and a database that does not exist is
    /// created instead of failing the login.
    /// </summary>
    void Login(TokenWriter w, byte[] m)
    {
        int requestedPacketSize = BitConverter.ToInt32(m, 8);
        database = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), BitConverter.ToUInt16(m, 70) * 2);
        try
        {
            OpenDatabase();
        }
        catch (Exception e)
        {
            Console.WriteLine($"login to '{database}' failed: {e.Message}");
            w.Error(18456, "Login failed: " + e.Message, 14);
            w.Done(0xFD, 0x0002, 0);
            return;
        }
        w.EnvChange(1, database, "master");
        w.EnvChangeBytes(7, Collation);
        w.EnvChange(2, "us_english", "");
        // LOGINACK: interface, TDS version 7.4 (high byte first), program name, program version
        var ack = new TokenWriter();
        ack.Bytes(1, 0x74, 0x00, 0x00, 0x04);
        ack.BVarChar("Microsoft SQL Server");
        ack.Bytes(15, 0, 0x07, 0xD0);
        w.Bytes(0xAD); w.UShort(ack.Length); w.Bytes(ack.ToArray());
        if (requestedPacketSize >= 512 && requestedPacketSize <= 32767)
        {
            w.EnvChange(4, requestedPacketSize.ToString(), packetSize.ToString());
            Send(RawSession, w.ToArray()); // the answer to the login still goes in the old packet size
            packetSize = requestedPacketSize;
            w.Reset();
        }
        w.Done(0xFD, 0, 0);
    }

    // Creates the database when missing and loads FenroRia.sql when it has no tables yet.
    void OpenDatabase()
    {
        var csb = new NpgsqlConnectionStringBuilder(Program.PgConnection) { IncludeErrorDetail = true };
        lock (SetupLock)
        {
            if (string.IsNullOrEmpty(database)) csb.Database ??= "postgres"; // a login without a database
            else
            {
                csb.Database = "postgres";
                using (var admin = new NpgsqlConnection(csb.ConnectionString))
                {
                    admin.Open();
                    using var check = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = $1", admin);
                    check.Parameters.Add(new NpgsqlParameter { Value = database });
                    if (check.ExecuteScalar() == null)
                        new NpgsqlCommand("CREATE DATABASE \"" + database.Replace("\"", "\"\"") + "\"", admin).ExecuteNonQuery();
                }
                csb.Database = database;
            }
            pg = new NpgsqlConnection(csb.ConnectionString);
            pg.Open();
            if (string.IsNullOrEmpty(database) || Program.SchemaFile == null || !File.Exists(Program.SchemaFile)) return;
            using var tables = new NpgsqlCommand("SELECT count(*) FROM information_schema.tables WHERE table_schema = 'public'", pg);
            if (Convert.ToInt64(tables.ExecuteScalar()) == 0)
            {
                Console.WriteLine($"loading {Program.SchemaFile} into '{database}'");
                using var load = new NpgsqlCommand(File.ReadAllText(Program.SchemaFile), pg);
                load.ExecuteNonQuery();
            }
        }
    }

    // RPC: ALL_HEADERS, then the procedure (name or id), option flags and the parameters.
    void Rpc(TokenWriter w, byte[] m)
    {
        var r = new TdsReader(m, BitConverter.ToInt32(m, 0));
        string procName = null;
        int nameLength = r.UShort();
        int procId = 0;
        if (nameLength == 0xFFFF) procId = r.UShort(); else procName = r.UnicodeString(nameLength);
        r.UShort(); // option flags
        var parameters = new List<KeyValuePair<string, object>>();
        while (!r.End && r.Peek() != 0xFF && r.Peek() != 0x80)
        {
            string name = r.UnicodeString(r.Byte());
            r.Byte(); // status flags
            parameters.Add(new KeyValuePair<string, object>(name, r.TypedValue()));
        }
        var bound = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        // Of the system procedures called by id, only sp_executesql runs. SQL Server also runs the
        // others, such as sp_prepexec, which get an error here.
        if (procId == 10) // sp_executesql: @stmt, @params, then the values
        {
            for (int i = 2; i < parameters.Count; i++) bound[parameters[i].Key] = parameters[i].Value;
            Execute(w, Convert.ToString(parameters[0].Value), bound, "sp_executesql");
        }
        else if (procName != null) // CommandType.StoredProcedure: a call of the function with its named arguments
        {
            var text = new StringBuilder("EXECUTE " + procName + " ");
            foreach (var p in parameters)
            {
                if (bound.Count > 0) text.Append(',');
                text.Append(p.Key).Append(" = ").Append(p.Key);
                bound[p.Key] = p.Value;
            }
            Execute(w, text.ToString(), bound, procName);
        }
        else
        {
            w.Error(2812, "The SQL Server stand-in does not handle the system procedure with id " + procId);
            w.Done(0xFE, 0x0002, 0);
        }
    }

    // Runs one statement on PostgreSQL and writes its result sets. rpc != null: answered as a procedure.
    void Execute(TokenWriter w, string text, Dictionary<string, object> bound, string rpc)
    {
        bool inProc = rpc != null;
        try
        {
            if (pg.State != System.Data.ConnectionState.Open) { pg.Close(); pg.Open(); }
            using var command = Translator.Translate(text, bound, pg);
            using var reader = command.ExecuteReader();
            long lastCount = 0;
            bool any = false;
            do
            {
                if (reader.FieldCount == 0 || (reader.FieldCount == 1 && reader.GetDataTypeName(0) == "void"))
                {
                    while (reader.Read()) { }
                    continue;
                }
                if (any) w.Done(inProc ? (byte)0xFF : (byte)0xFD, 0x0011, lastCount);
                lastCount = WriteResultSet(w, reader);
                any = true;
            } while (reader.NextResult());
            // Rows changed by INSERT/UPDATE/DELETE: SqlClient counts DONE tokens whose command is not SELECT.
            int affected = reader.RecordsAffected;
            if (inProc)
            {
                if (any) w.Done(0xFF, 0x0011, lastCount);
                if (affected >= 0) w.Done(0xFF, 0x0011, affected, 0xC5);
                // The return status is always 0 and no output parameter values are sent back,
                // whereas SQL Server returns the procedure's own status and its output parameters.
                w.Bytes(0x79); w.Int(0); // RETURNSTATUS
                w.Done(0xFE, 0, 0);
            }
            else if (affected >= 0)
            {
                if (any) w.Done(0xFD, 0x0011, lastCount);
                w.Done(0xFD, 0x0010, affected, 0xC5);
            }
            else w.Done(0xFD, any ? (ushort)0x0010 : (ushort)0, lastCount);
        }
        catch (Exception e)
        {
            w.Reset();
            string message = e is PostgresException pe ? pe.MessageText + (pe.Detail != null ? " (" + pe.Detail + ")" : "") : e.Message;
            // Every failure gets the number 50000 or 50001, so code that checks
            // SqlException.Number for SQL Server's own error numbers never sees them.
            int number = e is PostgresException ? 50000 : 50001;
            Console.WriteLine($"error: {message}\n  in: {text.Trim()}");
            w.Error(number, message, 16, rpc ?? "");
            w.Done(inProc ? (byte)0xFE : (byte)0xFD, 0x0002, 0);
        }
    }

    // Column types: int2/int4 -> INTN(4), int8 -> INTN(8), bool -> BITN, numeric/float -> FLTN(8),
    // everything else -> NVARCHAR(MAX) text (timestamps as yyyy-MM-dd HH:mm:ss, dates as yyyy-MM-dd).
    static long WriteResultSet(TokenWriter w, NpgsqlDataReader reader)
    {
        // Decimal columns go out as 8-byte floats, and dates, GUIDs and other types go out as
        // text. Reading such a column with SqlDataReader.GetDecimal or GetDateTime therefore does
        // not behave as it does against SQL Server, which sends each value in its own type.
        int n = reader.FieldCount;
        var kinds = new char[n];
        w.Bytes(0x81); w.UShort(n);
        for (int i = 0; i < n; i++)
        {
            Type t = reader.GetFieldType(i);
            kinds[i] = t == typeof(short) || t == typeof(int) ? 'i' : t == typeof(long) ? 'l' : t == typeof(bool) ? 'b'
                : t == typeof(decimal) || t == typeof(double) || t == typeof(float) ? 'f' : 's';
            w.Int(0); w.UShort(0x0009); // user type; flags: nullable, updateable unknown
            switch (kinds[i])
            {
                case 'i': w.Bytes(0x26, 4); break;
                case 'l': w.Bytes(0x26, 8); break;
                case 'b': w.Bytes(0x68, 1); break;
                case 'f': w.Bytes(0x6D, 8); break;
                default: w.Bytes(0xE7); w.UShort(0xFFFF); w.Bytes(Collation); break;
            }
            w.BVarChar(reader.GetName(i));
        }
        long rows = 0;
        while (reader.Read())
        {
            rows++;
            w.Bytes(0xD1);
            for (int i = 0; i < n; i++)
            {
                bool isNull = reader.IsDBNull(i);
                switch (kinds[i])
                {
                    case 'i': if (isNull) w.Bytes(0); else { w.Bytes(4); w.Int(Convert.ToInt32(reader.GetValue(i))); } break;
                    case 'l': if (isNull) w.Bytes(0); else { w.Bytes(8); w.Long(reader.GetInt64(i)); } break;
                    case 'b': if (isNull) w.Bytes(0); else w.Bytes(1, reader.GetBoolean(i) ? (byte)1 : (byte)0); break;
                    case 'f': if (isNull) w.Bytes(0); else { w.Bytes(8); w.Double(Convert.ToDouble(reader.GetValue(i))); } break;
                    default: w.Plp(isNull ? null : TextOf(reader, i)); break;
                }
            }
        }
        return rows;
    }

    static string TextOf(NpgsqlDataReader reader, int i)
    {
        object v;
        try { v = reader.GetValue(i); } catch (InvalidCastException) { return reader.GetFieldValue<string>(i); }
        switch (v)
        {
            case DateTime d: return reader.GetDataTypeName(i) == "date" ? d.ToString("yyyy-MM-dd") : d.ToString("yyyy-MM-dd HH:mm:ss");
            case DateTimeOffset d: return d.ToString("yyyy-MM-dd HH:mm:ss");
            case byte[] b: return Convert.ToHexString(b);
            case IFormattable f: return f.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
            default: return v.ToString();
        }
    }

    // Splits a message into TDS packets (type 4, tabular result), each wrapped in SMP DATA inside a MARS session.
    void Send(int sid, byte[] message)
    {
        int chunk = packetSize - 8, offset = 0;
        byte packetId = 1;
        do
        {
            int n = Math.Min(chunk, message.Length - offset);
            byte[] packet = new byte[n + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(offset + n >= message.Length ? 0x01 : 0x00);
            packet[2] = (byte)((n + 8) >> 8); packet[3] = (byte)(n + 8);
            packet[6] = packetId++;
            Array.Copy(message, offset, packet, 8, n);
            offset += n;
            if (sid == RawSession) stream.Write(packet);
            else SendSmp(sid, 0x08, packet);
        } while (offset < message.Length);
    }

    void SendSmp(int sid, byte flags, byte[] payload)
    {
        Session s = sessions[sid];
        if (flags == 0x08) s.SentSeq++;
        int length = 16 + (payload?.Length ?? 0);
        byte[] frame = new byte[length];
        frame[0] = 0x53; frame[1] = flags;
        BitConverter.TryWriteBytes(frame.AsSpan(2), (ushort)sid);
        BitConverter.TryWriteBytes(frame.AsSpan(4), length);
        BitConverter.TryWriteBytes(frame.AsSpan(8), s.SentSeq);
        BitConverter.TryWriteBytes(frame.AsSpan(12), s.ReceivedSeq + 4); // the client may send up to 4 packets ahead
        payload?.CopyTo(frame, 16);
        stream.Write(frame);
    }
}

/// <summary>Builds TDS token streams (little-endian).</summary>
class TokenWriter
{
    MemoryStream ms = new MemoryStream();
    public int Length => (int)ms.Length;
    public byte[] ToArray() => ms.ToArray();
    public void Reset() => ms = new MemoryStream();
    public void Bytes(params byte[] b) => ms.Write(b, 0, b.Length);
    public void UShort(int v) => Bytes(BitConverter.GetBytes((ushort)v));
    public void Int(int v) => Bytes(BitConverter.GetBytes(v));
    public void Long(long v) => Bytes(BitConverter.GetBytes(v));
    public void Double(double v) => Bytes(BitConverter.GetBytes(v));
    public void BVarChar(string s) { Bytes((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    // DONE (0xFD), DONEPROC (0xFE), DONEINPROC (0xFF); command 0xC1 = SELECT, 0xC5 = UPDATE
    public void Done(byte token, ushort status, long count, int command = 0xC1) { Bytes(token); UShort(status); UShort(command); Long(count); }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        Bytes(0xE3); UShort(3 + 2 * (newValue.Length + oldValue.Length));
        Bytes(type); BVarChar(newValue); BVarChar(oldValue);
    }

    public void EnvChangeBytes(byte type, byte[] newValue)
    {
        Bytes(0xE3); UShort(3 + newValue.Length); Bytes(type, (byte)newValue.Length); Bytes(newValue); Bytes(0);
    }

    public void Error(int number, string message, byte severity = 16, string proc = "")
    {
        if (message.Length > 4000) message = message.Substring(0, 4000);
        var e = new TokenWriter();
        e.Int(number); e.Bytes(1, severity); e.UsVarChar(message); e.BVarChar("FenroRiaStandIn"); e.BVarChar(proc); e.Int(1);
        Bytes(0xAA); UShort(e.Length); Bytes(e.ToArray());
    }

    // NVARCHAR(MAX) value as a partially length-prefixed stream: total length, one chunk, terminator.
    public void Plp(string s)
    {
        if (s == null) { Long(-1); return; }
        byte[] b = Encoding.Unicode.GetBytes(s);
        Long(b.Length);
        if (b.Length > 0) { Int(b.Length); Bytes(b); }
        Int(0);
    }
}

/// <summary>Reads RPC parameters: TYPE_INFO followed by the value, for the types SqlClient sends.</summary>
class TdsReader
{
    readonly byte[] m;
    int pos;
    public TdsReader(byte[] m, int pos) { this.m = m; this.pos = pos; }
    public bool End => pos >= m.Length;
    public byte Peek() => m[pos];
    public byte Byte() => m[pos++];
    public int UShort() { int v = BitConverter.ToUInt16(m, pos); pos += 2; return v; }
    public int Int() { int v = BitConverter.ToInt32(m, pos); pos += 4; return v; }
    byte[] Take(int n) { byte[] b = new byte[n]; Array.Copy(m, pos, b, 0, n); pos += n; return b; }
    public string UnicodeString(int chars) { string s = Encoding.Unicode.GetString(m, pos, chars * 2); pos += chars * 2; return s; }

    public object TypedValue()
    {
        byte type = Byte();
        switch (type)
        {
            case 0x30: return (int)Byte();                                   // TINYINT
            case 0x32: return Byte() != 0;                                   // BIT
            case 0x34: return (int)BitConverter.ToInt16(Take(2));            // SMALLINT
            case 0x38: return Int();                                         // INT
            case 0x7F: return BitConverter.ToInt64(Take(8));                 // BIGINT
            case 0x3B: return (double)BitConverter.ToSingle(Take(4));        // REAL
            case 0x3E: return BitConverter.ToDouble(Take(8));                // FLOAT
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: // INTN BITN FLTN MONEYN DATETIMN GUID
                {
                    Byte();
                    int n = Byte();
                    if (n == 0) return null;
                    byte[] b = Take(n);
                    switch (type)
                    {
                        case 0x26: return n == 1 ? b[0] : n == 2 ? BitConverter.ToInt16(b) : n == 4 ? BitConverter.ToInt32(b) : (object)BitConverter.ToInt64(b);
                        case 0x68: return b[0] != 0;
                        case 0x6D: return n == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                        case 0x6E: return (n == 4 ? BitConverter.ToInt32(b) : ((long)BitConverter.ToInt32(b) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;
                        case 0x6F:
                            return n == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                                : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(BitConverter.ToUInt32(b, 4) * 10 / 3.0);
                        default: return new Guid(b);
                    }
                }
            case 0x6A: case 0x6C: // DECIMALN, NUMERICN
                {
                    Byte(); Byte(); int scale = Byte();
                    int n = Byte();
                    if (n == 0) return null;
                    bool positive = Byte() == 1;
                    string digits = new System.Numerics.BigInteger(Take(n - 1), isUnsigned: true).ToString().PadLeft(scale + 1, '0');
                    if (scale > 0) digits = digits.Insert(digits.Length - scale, ".");
                    return decimal.Parse((positive ? "" : "-") + digits, System.Globalization.CultureInfo.InvariantCulture);
                }
            case 0x28: case 0x29: case 0x2A: case 0x2B: // DATE, TIME, DATETIME2, DATETIMEOFFSET
                {
                    int scale = type == 0x28 ? 0 : Byte();
                    int n = Byte();
                    if (n == 0) return null;
                    int timeBytes = type == 0x28 ? 0 : scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                    byte[] b = Take(n);
                    long time = 0;
                    for (int i = timeBytes - 1; i >= 0; i--) time = time * 256 + b[i];
                    long ticks = time * (long)Math.Pow(10, 7 - scale);
                    if (type == 0x29) return TimeSpan.FromTicks(ticks);
                    int days = b[timeBytes] | (b[timeBytes + 1] << 8) | (b[timeBytes + 2] << 16);
                    var dt = new DateTime(1, 1, 1).AddDays(days).AddTicks(ticks);
                    if (type == 0x2B) return new DateTimeOffset(dt, TimeSpan.Zero).ToOffset(TimeSpan.FromMinutes(BitConverter.ToInt16(b, timeBytes + 3)));
                    return dt;
                }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: // N/VARCHAR, N/CHAR, VARBINARY, BINARY
                {
                    int max = UShort();
                    if (type != 0xA5 && type != 0xAD) Take(5); // collation
                    byte[] b;
                    if (max == 0xFFFF) // PLP
                    {
                        long total = BitConverter.ToInt64(Take(8));
                        if (total == -1) return null;
                        var ms = new MemoryStream();
                        for (int chunk; (chunk = Int()) != 0;) ms.Write(Take(chunk));
                        b = ms.ToArray();
                    }
                    else
                    {
                        int n = UShort();
                        if (n == 0xFFFF) return null;
                        b = Take(n);
                    }
                    if (type == 0xE7 || type == 0xEF) return Encoding.Unicode.GetString(b);
                    if (type == 0xA7 || type == 0xAF) return Encoding.Latin1.GetString(b);
                    return b;
                }
            // Parameters of any other type, such as table-valued ones, make the whole call fail
            // with an error instead of running as on SQL Server.
            default:
                throw new NotSupportedException("The SQL Server stand-in does not read parameters of TDS type 0x" + type.ToString("X2"));
        }
    }
}
